using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;

/// <summary>
/// Central flow controller. It owns the state, score, revives and session counters, and links the
/// game implementation's events to the menus, ads and saves.
/// </summary>
public class VeltenixFlow : MonoBehaviour {

    // singleton instance
    public static VeltenixFlow instance;

    // VeltenixFlowConfiguration
    public VeltenixFlowConfiguration configuration { get; private set; }

    // name of the game scene
    private string gameScene;

    // cheating startup money
    private int moneyCheat;

    // object with AudioSource components for sounds
    public GameObject gameAudio { get; private set; }

    // flag to check if a new highscore has been made this game
    public bool madeNewHighscore { get; private set; }

    // game main state
    public State flowState { get; private set; }

    // game implementation instance
    private VeltenixFlowImplementation game;

    // amount of games played this session
    [HideInInspector]
    public int playsThisSession = 0;

    // current revives this game
    [HideInInspector]
    public int revivesThisGame = 0;

    // current game score
    private int currentScore;

    // current character
    private Character currentCharacter;

    // did the player tap on the screenshot taking?
    private bool tookScreenshot = false;

    public enum State {
        LOADING, START_SCREEN, GAMEPLAY_SCREEN, LOST_SCREEN, DAILY_SCREEN, SHOP_SCREEN
    }

    [HideInInspector]
    public IntEvent eventScoreUpdate = new IntEvent();

    [HideInInspector]
    public UnityEvent eventGameFinish = new UnityEvent();

    [HideInInspector]
    public StateEvent eventStateChange = new StateEvent();

    void Awake () {
        // Exactly one instance may exist, and the others read it through the static field.
        if (instance != null) {
            throw new Exception("[ERROR] There is more than one VeltenixFlow instance in the game!");
        }
        instance = this;

        // set target framerate so it runs at 60 fps (business as usual)
        Application.targetFrameRate = 60;

        // get the game's VeltenixFlowConfiguration
		ConfigurationReference configurationReference = GameObject.FindObjectOfType<ConfigurationReference>();

        // Every later setting comes from this configuration, so startup stops here without it.
        if (configurationReference == null || configurationReference.configuration == null) {
            throw new Exception("[ERROR] No VeltenixFlowConfiguration is set in the 'Configuration' GameObject.");
        }

        configuration = configurationReference.configuration;
        gameScene = configuration.gameScene;
        moneyCheat = configuration.moneyCheat;

        // instantiate audio
        if (configuration.gameAudio != null) {
            gameAudio = Instantiate(configuration.gameAudio);
            // Kept across scene loads so sounds survive the game scene being unloaded and
            // reloaded.
            DontDestroyOnLoad(gameAudio);
        }

        if (GameObject.FindObjectOfType<PopupManager>() == null) {
            throw new Exception("[ERROR] No 'PopupManager' has been found.");
        }
	}

    IEnumerator Start () {
        flowState = State.LOADING;
        LoadingScreen.instance.showSplash();
        
        // get current character
        currentCharacter = SaveGameSystem.instance.getSelectedChar();

        Debug.Log ("--------- Start(), unloading scene...");
		// Removes any copy of the game scene that is already open, so the additive load leaves
		// exactly one.
		SceneManager.UnloadScene(gameScene);
        Debug.Log ("--------- Start(), loading scene...");
        AsyncOperation async = SceneManager.LoadSceneAsync(gameScene, LoadSceneMode.Additive);
        
        Debug.Log ("--------- Start(), yielding async...");
        // wait for the scene to load to get the VeltenixFlowImplementation object
        yield return async;
        Debug.Log ("--------- Start(), async done!");
        // Made active so objects instantiated later, such as character prefabs, land in the game
        // scene.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(gameScene));
        
        // game stays null until initialize runs 0.5 s later. setState, setCharacter, revive and
        // switchSound must not be called before then.
        Invoke("initialize", 0.5f);
    }

    void initialize() {
        Debug.Log ("--------- initialize()!");
		game = GameObject.FindObjectOfType<VeltenixFlowImplementation>();

        if (game == null) {
            throw new Exception("[ERROR] Couldn't find an VeltenixFlowImplementation in the scene: " + gameScene);
        }
        Debug.Log ("--------- VeltenixFlowImplementation found, initializing...");

        // set event listeners
        game.eventFinish.AddListener(onGameFinish);
        game.eventResetReady.AddListener(onResetReady);

        // event listeners during gameplay
        game.eventAddCoins.AddListener(onAddCoins);
        game.eventAddScore.AddListener(onAddScore);
        game.eventTakeScreenshot.AddListener(onTakeScreenshot);

        // first score update
        eventScoreUpdate.Invoke(0);

        Debug.Log("[INFO] VeltenixFlow initialized successfully. Implementation found: " + game);

        // reset implementation
        // character selection gets saved
        game.reset(currentCharacter);

        // Coming from LOADING, this resets the game a second time after the reset above.
        setState(State.START_SCREEN);

        switchSound (true);
        // This replaces the saved coin total on every launch rather than adding to it.
        if(moneyCheat > 0){
            SaveGameSystem.instance.setCoins(moneyCheat);
        }

        // Counted once per launch because initialize runs only once.
        SaveGameSystem.instance.setSessionCount(SaveGameSystem.instance.getSessionCount() + 1);
    }

    // change the game state
    public void setState(State newState) {
        State oldState = this.flowState;

        // Every return to the start screen starts a fresh game with the revive allowance restored.
        if (newState == State.START_SCREEN) {
            // reset revives on start
            revivesThisGame = 0;

            // reset on every state change unless we're returning from the shop, to not overwrite the new character
            if (oldState != State.SHOP_SCREEN) {
                game.reset(currentCharacter);
            }
        }
        // going to gameplay screen
        else if (newState == State.GAMEPLAY_SCREEN) {
            // Cleared so terminateGame takes a new screenshot for this game.
            tookScreenshot = false;
            game.play();
        }
        // going to lost screen
        else if (newState == State.LOST_SCREEN) {
            // add to session plays
            playsThisSession++;
            // This is the lifetime total, while playsThisSession only drives the rate popup and
            // ads.
            SaveGameSystem.instance.setGamesPlayed(SaveGameSystem.instance.getGamesPlayed() + 1);

            // update rate if we're supposed to show it now

                        	if (playsThisSession >= configuration.gameToShowRate && !SaveGameSystem.instance.hasRated() && configuration.storeTarget != VeltenixFlowConfiguration.StoreTarget.FRENCH_PREMIUM) {
            	// With gameToShowRate 7, this shows after games 7, 8, 9 and so on of the session
            	// until the player rates.
            	PopupManager.instance.showPopup<Popup_Rate>();
            }
        }

        // Assigned after the branches above, so game.reset and game.play run while flowState still
        // holds the old state.
        flowState = newState;

        eventStateChange.Invoke(oldState, newState);
    }

    // get current score
    public int getScore() {
        return currentScore;
    }

    public Character getCurrentCharacter() {
        return currentCharacter;
    }

    public void setCharacter(Character newCharacter) {
        currentCharacter = newCharacter;

        // save selected character
        SaveGameSystem.instance.setSelectedChar(newCharacter);

        // update the implementation's character
        game.reset(currentCharacter);
    }

    /// <summary>
    /// Runs in two passes. The first takes a screenshot and calls back here. The second, or any
    /// call after onTakeScreenshot, shows the lost screen.
    /// </summary>
    public void terminateGame() {
        if (!tookScreenshot) {
            ScreenshotTaker.instance.takeScreenshot(() => {
                this.terminateGame();
            });
            tookScreenshot = true;
            return;
        }

        // Listeners of this state change, including Ads, see the incremented playsThisSession.
        setState(State.LOST_SCREEN);
        eventGameFinish.Invoke();

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict["score"] = getScore();
        dict["highscore"] = SaveGameSystem.instance.getHighScore();
        dict["totalCoins"] = SaveGameSystem.instance.getCoins();
        dict["sessionCount"] = SaveGameSystem.instance.getSessionCount();
        dict["unlockedChars"] = SaveGameSystem.instance.getUnlockedChars().Length;

        Analytics.CustomEvent("gameOver", dict);
    }

    public bool canRevive() {
        // Allows one revive per game; the counter is reset only when entering START_SCREEN.
        return revivesThisGame == 0;
    }

    public void revive() {
        // hide popup first
        Popup popup = PopupManager.instance.getCurrentPopup();
        if (popup is Popup_Revive) {
            popup.hide();
        }
        revivesThisGame++;

        // revive game
        game.revive();
    }

    public void switchSound(bool state) {
        game.switchSound(state);
    }

    // event called when the game finishes
    private void onGameFinish() {
        // Ignores finish events outside gameplay or while the revive popup is open, so repeated
        // deaths do not stack popups.
        if (flowState != State.GAMEPLAY_SCREEN || (PopupManager.instance.getCurrentPopup() is Popup_Revive)) {
            return;
        }

        if (canRevive()) {
            bool couldShow = PopupManager.instance.showPopup<Popup_Revive>();
            // The game ends at once if the popup could not be shown.
            if (!couldShow) {
                terminateGame();
            }
        }
        else {
            terminateGame();
        }
    }

    // event called when the gameplay is ready to start
    private void onResetReady() {
        // reset score
        currentScore = 0;
        madeNewHighscore = false;

        eventScoreUpdate.Invoke(currentScore);
    }

    // event called during gameplay when coins are acquired
    private void onAddCoins(int count) {
        // Coins are saved in any state, while score is only accepted during gameplay.
        SaveGameSystem.instance.setCoins(SaveGameSystem.instance.getCoins() + count);
    }

    // event called during gameplay when score is acquired
    private void onAddScore(int count) {
        // Score is ignored on menus, so points raised after death do not count.
        if (flowState != State.GAMEPLAY_SCREEN) {
            return;
        }

        currentScore += count;
        // This checks against the stored best before submitScore, so the flag is set once the
        // stored best has been beaten.
        if (currentScore > SaveGameSystem.instance.getHighScore()) {
            madeNewHighscore = true;
        }
        SaveGameSystem.instance.submitScore(currentScore);
        eventScoreUpdate.Invoke(currentScore);
    }

    // event called to take a screenshot
    private void onTakeScreenshot() {
        ScreenshotTaker.instance.takeScreenshot(null);
        tookScreenshot = true;
    }

    [Serializable]
    public class IntEvent : UnityEvent<int> { }
    /// <summary>
    /// The arguments are the old state and then the new state.
    /// </summary>
    public class StateEvent : UnityEvent<State, State> { }
}
