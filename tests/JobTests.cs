/*
 * Each test boots a scene through the GameTest helpers, drives it with the same typed commands and
 * frame runs as the console host, and then checks singletons, PlayerPrefs, logged lines and the
 * recorded ad and analytics state. Saved writes PlayerPrefs before Start, so startup reads them
 * back as if an earlier run had left them. Stack waits frame by frame until the moving block
 * reaches an offset, then taps. The base class's Dispose resets the host and deletes the temporary
 * save folder, so every test starts from a fresh world. Tests run one at a time because the host
 * state is static.
 */
using System;
using System.IO;
using System.Linq;
using Heyzap;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

// One test a job of shared/JOBS.md, run through the host's scenes and typed commands.
public class JobTests : GameTest
{
    /// <summary>
    /// Material slot 0 holds the top face. Its _MainTex is compared with a character's TopLeft or
    /// TopRight texture, while slot 2 is read as the right side in the character test.
    /// </summary>
    static Material Top(GameObject block)
    {
        return block.GetComponent<Renderer>().materials[0];
    }

    /// <summary>
    /// This is null when no popup is open, which is how the tests tell that a close or a revive
    /// dismissed it.
    /// </summary>
    static Popup Open()
    {
        return PopupManager.instance.getCurrentPopup();
    }

    [Fact]
    public void Startup_loads_the_game_and_resets_it_with_the_saved_character()
    {
        // Character 1 is saved before startup so that the test can check that the reset picks it
        // up for the base's texture.
        Saved("selectedChar", 1);
        Host.echo = false;
        // Scenes.Start is called directly instead of Start, so that a single frame can be
        // inspected while the flow is still LOADING with the splash shown. The 500 coin cheat
        // shows up in getCoins.
        Scenes.Start(Scenes.Tower, saves, c => c.moneyCheat = 500);
        Host.RunFrame(Program.Frame);
        GameObject splash = LoadingScreen.instance.transform.Find("Splash").gameObject;
        Assert.True(splash.activeSelf);
        Assert.Equal(VeltenixFlow.State.LOADING, State);
        // One second of frames is enough to reach START_SCREEN and hide the splash.
        Host.Run(1);
        Assert.Equal(VeltenixFlow.State.START_SCREEN, State);
        Assert.False(splash.activeSelf);
        Assert.Equal("GameAudio(Clone)", Audio.instance.name);
        StackCharacter brick = (StackCharacter)CharacterManager.instance.getCharacter(1);
        Assert.Same(brick, VeltenixFlow.instance.getCurrentCharacter());
        Assert.Same(brick.TopLeftTexture, Top(GameManager.instance.startingBase).GetTexture("_MainTex"));
        Assert.Equal(500, SaveGameSystem.instance.getCoins());
        // On a first start the session count is 1, and a restart in ScoreCoins reads back 2.
        Assert.Equal(1, SaveGameSystem.instance.getSessionCount());
    }

    [Fact]
    public void TowerPlay_cuts_snaps_scores_and_rewards_a_perfect_streak()
    {
        // A saved highscore of 2 is crossed by the final score of 11, which is what fires the
        // marker's "Broke" trigger.
        Saved("highscore", 2);
        Start(Scenes.Tower);
        GameManager game = GameManager.instance;
        float cameraY = game.MainCamera.transform.position.y;
        Do("play");
        // With a 3-deep block below, tapping about 1 past its centre keeps roughly 3 − 1 = 2. The
        // 1.85 to 2.2 range allows for where the last frame stopped, and the falling piece's scale
        // makes up the rest of the 3.
        Block cut = Stack(1f);
        Assert.InRange(cut.transform.localScale.z, 1.85f, 2.2f);
        Transform piece = UnityEngine.Object.FindObjectsOfType<Transform>().Single(t => t.name == "FallingBlock(Clone)");
        Assert.Equal(3f, cut.transform.localScale.z + piece.localScale.z, 3);
        Assert.Contains(Host.log, l => l.StartsWith("[Sound] block_break_"));
        Block last = null;
        // Ten taps at offset 0 fall inside the snap range, so every one is perfect. The score
        // becomes 1 for the cut plus 10, which gives 11.
        for (int i = 0; i < 10; i++)
        {
            last = Stack(0);
        }
        Assert.True(last.Border.activeSelf);
        Assert.True(Logged("[Sound] block_perfect_10"));
        Assert.Equal(11, VeltenixFlow.instance.getScore());
        Assert.Equal(1, SaveGameSystem.instance.getCoins());
        Assert.Contains("gem", Host.TriggersOf(game.gemAnim));
        Assert.Contains("Combo", Host.TriggersOf(game.comboAnim));
        // After ten perfect taps, the combo multiplier shows comboNumbs[8].
        Assert.Same(game.comboNumbs[8], game.ComboMul.sprite);
        Assert.True(game.ArrowEffect.GetComponent<ArrowEffect>().arrows.All(a => a.activeSelf));
        float kept = cut.transform.localScale.z;
        // After the streak, the last block is wider than the cut one. Its smaller side is about
        // 1.33 times the kept width, so a kept width of 2 gives about 2.66.
        Assert.InRange(Mathf.Min(last.transform.localScale.x, last.transform.localScale.z), kept * 1.32f, kept * 1.34f);
        Assert.Contains("Broke", Host.TriggersOf(game.highscoreMarkPlacer.GetComponent<HighscoreMarker>().animator));
        Assert.Contains("ThumbsUp", Host.TriggersOf(game.worker));
        // 32 more taps at offset 0.1 stay within the snap range, so the streak keeps going and the
        // multiplier sprite reaches comboNumbs[39].
        for (int i = 0; i < 32; i++)
        {
            Stack(0.1f);
        }
        Assert.Same(game.comboNumbs[39], game.ComboMul.sprite);
        Assert.NotNull(Moving());
        // After about 43 stacked blocks and a further second, the camera has risen more than 7
        // units.
        Host.Run(1);
        Assert.True(game.MainCamera.transform.position.y > cameraY + 7);
    }

    [Fact]
    public void TowerLose_zooms_out_takes_a_screenshot_and_finishes()
    {
        Start(Scenes.Tower);
        Do("play");
        for (int i = 0; i < 10; i++)
        {
            Stack(0);
        }
        // An immediate tap catches the next block at its start, 4.5 away, so it misses and the
        // game is lost.
        Do("tap");
        // At 2.9 s the flow is still in gameplay with the camera zoomed out to about 6.2. One more
        // second reaches LOST_SCREEN and writes Screenshot.png into the save folder.
        Host.Run(2.9f);
        Assert.Equal(VeltenixFlow.State.GAMEPLAY_SCREEN, State);
        Assert.InRange(GameManager.instance.MainCamera.orthographicSize, 6.1f, 6.3f);
        Host.Run(1);
        Assert.Equal(VeltenixFlow.State.LOST_SCREEN, State);
        Assert.True(File.Exists(Path.Combine(saves, "Screenshot.png")));
        Assert.Null(Open());
    }

    [Fact]
    public void Restart_clears_the_tower_and_starts_again_on_the_base()
    {
        Start(Scenes.Tower);
        GameManager game = GameManager.instance;
        Vector3 cameraStart = game.MainCamera.transform.position;
        Do("play");
        Stack(0);
        Stack(0);
        // "wait 4" lets the lost finish complete before "home" resets the tower.
        Do("tap", "wait 4", "home");
        Assert.Equal(VeltenixFlow.State.START_SCREEN, State);
        // Only the base Block is left, and the prop modules are gone as well.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Block>());
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("Module") || t.name == "Procedural Module");
        Assert.True(game.MainCamera.transform.position == cameraStart);
        Assert.Equal(game.initOrtoSize, game.MainCamera.orthographicSize);
        Assert.Equal(0, VeltenixFlow.instance.getScore());
        Assert.True(game.highscoreMarkPlacer.activeSelf);
        // The highscore marker is placed back at height 1.5.
        Assert.Equal(1.5f, game.highscoreMarkPlacer.transform.position.y, 3);
        // The Rain object under the camera is active exactly when the weather rolled RAINY.
        Assert.Equal(WeatherRandomizer.WeatherState == WeatherRandomizer.Weather.RAINY, game.MainCamera.transform.Find("Rain").gameObject.activeSelf);
        Do("play");
        // The first block of the new game starts at y 0.75, which is 0.375 above the base's top.
        Assert.Equal(0.75f, Moving().transform.position.y, 3);
        Assert.Equal(0.375f, Moving().previousBlockPoints.TopCenter.y, 3);
    }

    [Fact]
    public void ScoreCoins_count_in_gameplay_and_are_read_back_on_the_next_start()
    {
        Saved("highscore", 1);
        Start(Scenes.DorlaTraGame);
        // Score invoked before "play" is ignored, so points count only during gameplay.
        DorlaTra.GameManager.instance.eventAddScore.Invoke(5);
        Assert.Equal(0, VeltenixFlow.instance.getScore());
        // After one second of holding, the score is 1. That does not beat the saved highscore of
        // 1, so madeNewHighscore is still false.
        Do("play", "hold 540 960", "wait 1");
        Assert.Equal(1, VeltenixFlow.instance.getScore());
        Assert.False(VeltenixFlow.instance.madeNewHighscore);
        // At 2 points the saved highscore is passed.
        Do("wait 1");
        Assert.True(VeltenixFlow.instance.madeNewHighscore);
        // Holding at y 1900 drives the player into a death area, and "close" turns the revive
        // popup down, which leads to LOST_SCREEN.
        Do("hold 540 1900", "wait 0.1", "close");
        Assert.Equal(VeltenixFlow.State.LOST_SCREEN, State);
        int coins = SaveGameSystem.instance.getCoins();
        // Quitting and starting again reads every counter back from the saved files: highscore 2,
        // the same coins, 1 game played and a second session.
        Host.Quit();
        Start(Scenes.DorlaTraGame);
        Assert.Equal(2, SaveGameSystem.instance.getHighScore());
        Assert.Equal(coins, SaveGameSystem.instance.getCoins());
        Assert.Equal(1, SaveGameSystem.instance.getGamesPlayed());
        Assert.Equal(2, SaveGameSystem.instance.getSessionCount());
    }

    [Fact]
    public void Characters_are_selected_saved_and_kept_when_leaving_the_shop()
    {
        Start(Scenes.Tower);
        GameObject towerBase = GameManager.instance.startingBase;
        // Selecting a character saves selectedChar and retextures the base straight away.
        Do("select 1");
        StackCharacter brick = (StackCharacter)CharacterManager.instance.getCharacter(1);
        Assert.Same(brick.TopLeftTexture, Top(towerBase).GetTexture("_MainTex"));
        Assert.Equal(1, PlayerPrefs.GetInt("selectedChar"));
        // A choice made in the shop is kept on the way home, including for the base's side texture
        // and the next moving block.
        Do("shop", "select 2", "home");
        StackCharacter liked = (StackCharacter)CharacterManager.instance.getCharacter(2);
        Assert.Same(liked, VeltenixFlow.instance.getCurrentCharacter());
        Assert.Same(liked.SideRightTexture, towerBase.GetComponent<Renderer>().materials[2].GetTexture("_MainTex"));
        Do("play");
        Assert.Same(liked.TopRightTexture, Top(Moving().gameObject).GetTexture("_MainTex"));
    }

    [Fact]
    public void Menu_buttons_open_their_screens_and_unlock_the_like_characters()
    {
        Start(Scenes.Tower, c => c.moneyCheat = 100);
        FlowButtons menu = UnityEngine.Object.FindObjectOfType<FlowButtons>();
        // The shop button's "New" badge is hidden at first, and with 100 coins it is on after a
        // visit to the shop and back.
        GameObject badge = menu.transform.Find("Grid/2 Button_Shop/New").gameObject;
        Assert.False(badge.activeSelf);
        Do("shop");
        Assert.Equal(VeltenixFlow.State.SHOP_SCREEN, State);
        Assert.False(menu.gameObject.activeSelf);
        Do("home");
        Assert.True(menu.gameObject.activeSelf);
        Assert.True(badge.activeSelf);
        Character liked = CharacterManager.instance.getCharacter(2);
        // "like" logs the opened URL, but the like character is unlocked only after a further
        // second has passed.
        Do("like");
        Assert.True(Logged("[URL] http://www.facebook.com/examplestudio"));
        Assert.False(SaveGameSystem.instance.hasCharacter(liked));
        Do("wait 1");
        Assert.True(SaveGameSystem.instance.hasCharacter(liked));
        // Each menu button opens its own popup type, and "close" leaves no popup open.
        foreach ((string button, Type popup) in new[] { ("star", typeof(Popup_Rate)), ("stats", typeof(Popup_GameServices)), ("noads", typeof(Popup_IAP)) })
        {
            Do(button);
            Assert.IsType(popup, Open());
            Do("close");
            Assert.Null(Open());
        }
        Do("sound off");
        Assert.False(menu.transform.Find("Button_SoundOn").gameObject.activeSelf);
        Assert.True(menu.transform.Find("Button_SoundOff").gameObject.activeSelf);
        // Passing true includes inactive children, so muting reaches every AudioSource under
        // Audio.
        Assert.All(Audio.instance.GetComponentsInChildren<AudioSource>(true), s => Assert.Equal(0, s.volume));
        Do("sound on");
        Assert.True(menu.transform.Find("Button_SoundOn").gameObject.activeSelf);
        Assert.All(Audio.instance.GetComponentsInChildren<AudioSource>(true), s => Assert.Equal(1, s.volume));
    }

    [Fact]
    public void Revive_for_coins_once_a_game()
    {
        // Starting with 30 coins and ending with 10 shows that a revive costs 20.
        Start(Scenes.DorlaTraGame, c => c.moneyCheat = 30);
        Do("play", "hold 540 1900", "wait 0.1", "release");
        Assert.IsType<Popup_Revive>(Open());
        Do("revive");
        Assert.Null(Open());
        Assert.Equal(10, SaveGameSystem.instance.getCoins());
        Assert.True(DorlaTra.GameManager.instance.playing);
        // A revive puts the player back at the origin and resumes play.
        Assert.True(DorlaTra.Player.instance.transform.position == Vector3.zero);
        // A second death in the same game skips the popup and goes straight to LOST_SCREEN.
        Do("hold 540 1900", "wait 0.1");
        Assert.Null(Open());
        Assert.Equal(VeltenixFlow.State.LOST_SCREEN, State);
    }

    [Fact]
    public void Rate_popup_opens_after_the_set_number_of_lost_games()
    {
        // With gameToShowRate at 2, the first lost game shows no popup and the second opens
        // Popup_Rate.
        Start(Scenes.Tower, c => c.gameToShowRate = 2);
        Do("play", "tap", "wait 3.5");
        Assert.Equal(VeltenixFlow.State.LOST_SCREEN, State);
        Assert.Null(Open());
        Do("home", "play", "tap", "wait 3.5");
        Assert.IsType<Popup_Rate>(Open());
    }

    [Fact]
    public void Daily_button_counts_down_then_becomes_available()
    {
        Host.SetDataPath(saves);
        // 3725 s is 1 h 2 min 5 s. The regex accepts 03 to 05 seconds, because the label is read
        // after time has passed during startup.
        PlayerPrefs.SetString("nextDailyTime", DateTime.Now.AddSeconds(3725).Ticks.ToString());
        PlayerPrefs.Save();
        Start(Scenes.Tower);
        Do("wait 0.1");
        DailyButton daily = UnityEngine.Object.FindObjectOfType<DailyButton>();
        Assert.Matches("^01:02:0[345]$", daily.dailyLabel.text);
        // Shaking rotates the button, and the rotation is back to zero within half a second.
        Do("shake");
        Assert.False(daily.transform.localRotation.eulerAngles == Vector3.zero);
        Do("wait 0.5");
        Assert.True(daily.transform.localRotation.eulerAngles == Vector3.zero);
        // The time is changed while the game runs, and the button picks it up within a second: it
        // is enabled, it glows, its rotation tween is on and its label is empty.
        PlayerPrefs.SetString("nextDailyTime", DateTime.Now.AddSeconds(-2).Ticks.ToString());
        Do("wait 1");
        Assert.True(daily.GetComponent<UIButton>().isEnabled);
        Assert.True(daily.glowSprite.activeSelf);
        Assert.True(daily.GetComponent<TweenRotation>().enabled);
        Assert.Equal(string.Empty, daily.dailyLabel.text);
    }

    [Fact]
    public void Ads_show_a_banner_interstitials_and_rewarded_videos()
    {
        // Interstitial frequency 1 means a single lost game shows one interstitial. The banner
        // appears at the bottom by default.
        Start(Scenes.Tower, c => c.interstitialFrequency = 1);
        Assert.True(HZBannerAd.shown);
        Assert.Equal(HZBannerShowOptions.POSITION_BOTTOM, HZBannerAd.position);
        Do("play", "tap", "wait 3.5");
        Assert.Equal(1, HZInterstitialAd.shows);
        Ads.RewardedVideoResult? result = null;
        // The callback has already run by the time showRewardedVideo returns, so result can be
        // checked straight away.
        Ads.instance.showRewardedVideo(r => result = r);
        Assert.Equal(Ads.RewardedVideoResult.SUCCESS, result);
    }

    [Fact]
    public void GameOver_takes_the_screenshot_first_then_reports_the_game()
    {
        Start(Scenes.DorlaTraGame);
        // Holding for 2.05 s scores 2 points before the player is driven into the death area at y
        // 1900.
        Do("play", "hold 540 960", "wait 2.05", "hold 540 1900", "wait 0.1");
        UnityEngine.Object.FindObjectOfType<Popup_Revive>().onCloseClick();
        // Refusing the revive takes the screenshot at once while the state is still
        // GAMEPLAY_SCREEN. The lost state and the gameOver analytics event follow one frame later.
        Assert.True(Logged("[Screenshot]"));
        Assert.Equal(VeltenixFlow.State.GAMEPLAY_SCREEN, State);
        Host.RunFrame(Program.Frame);
        Assert.Equal(VeltenixFlow.State.LOST_SCREEN, State);
        Assert.Equal(1, SaveGameSystem.instance.getGamesPlayed());
        Assert.Equal("gameOver", Analytics.lastEvent);
        Assert.Equal(2, Analytics.lastData["score"]);
        // On a first game the highscore equals the score of 2, and no character is unlocked yet.
        Assert.Equal(2, Analytics.lastData["highscore"]);
        Assert.Equal(SaveGameSystem.instance.getCoins(), Analytics.lastData["totalCoins"]);
        Assert.Equal(1, Analytics.lastData["sessionCount"]);
        Assert.Equal(0, Analytics.lastData["unlockedChars"]);
    }

    [Fact]
    public void DorlaTra_player_follows_the_pointer_scores_and_dies_on_a_death_area()
    {
        Start(Scenes.DorlaTraGame);
        // Holding at (540, 1440) moves the player to (0, 2.5, 0).
        Do("play", "hold 540 1440");
        Assert.True(DorlaTra.Player.instance.transform.position == new Vector3(0, 2.5f, 0));
        Do("wait 30");
        // 30 seconds of play gives 30 points, while the coins collected fall anywhere from 2 to
        // 12.
        Assert.Equal(30, VeltenixFlow.instance.getScore());
        Assert.InRange(SaveGameSystem.instance.getCoins(), 2, 12);
        // Holding near the bottom edge also reaches a death area, which stops play and offers the
        // revive popup.
        Do("hold 540 60", "wait 0.1");
        Assert.False(DorlaTra.GameManager.instance.playing);
        Assert.IsType<Popup_Revive>(Open());
    }

    [Fact]
    public void Audio_plays_the_named_sounds_and_sets_the_volume()
    {
        Start(Scenes.Tower);
        Func<string, AudioSource> sound = name => Audio.instance.transform.Find(name).GetComponent<AudioSource>();
        // The intro sound is playing on the start screen, and play_game starts only with "play".
        Assert.True(sound("intro").isPlaying);
        Assert.False(sound("play_game").isPlaying);
        Do("play");
        Assert.True(sound("play_game").isPlaying);
        // An unknown sound name is logged instead of played.
        Audio.instance.playName("no_such_sound");
        Assert.True(Logged("no_such_sound"));
        Audio.instance.setVolume(0.25f);
        Assert.All(Audio.instance.GetComponentsInChildren<AudioSource>(true), s => Assert.Equal(0.25f, s.volume));
    }

    [Fact]
    public void UiHelpers_follow_the_block_fade_the_border_move_the_camera_and_drift_colours()
    {
        Start(Scenes.Tower);
        SmoothMoveTo smooth = GameManager.instance.MainCamera.GetComponent<SmoothMoveTo>();
        Vector3 start = smooth.transform.position;
        bool moved = false, resized = false;
        // Both the camera move and the resize must reach their end values and call their callbacks
        // within the waits given.
        smooth.Move(start, start + new Vector3(0, 2, 0), () => moved = true, 1, 1);
        smooth.Resize(8, 2, () => resized = true);
        Do("wait 1.1");
        Assert.True(moved && resized);
        Assert.True(smooth.transform.position == start + new Vector3(0, 2, 0));
        Assert.Equal(8, smooth.GetComponent<Camera>().orthographicSize);
        moved = resized = false;
        smooth.Move(start, start + new Vector3(2, 0, 2), () => moved = true, 0.5f, 1);
        smooth.Resize(6, 0.5f, () => resized = true);
        Do("wait 2.1");
        Assert.True(moved && resized);
        Assert.True(smooth.transform.position == start + new Vector3(2, 0, 2));

        Do("play");
        InGameUIManager ui = UnityEngine.Object.FindObjectOfType<InGameUIManager>();
        Block block = Moving();
        // PlaceAt keeps the highscore indicator on the block's screen point shifted by (−540,
        // −960).
        ui.PlaceAt(block.gameObject);
        Do("wait 0.1");
        Vector3 screen = ui.MainCamera.WorldToScreenPoint(block.transform.position);
        Assert.True(ui.HighScoreIndicator.transform.localPosition == new Vector3(screen.x - 540, screen.y - 960, 0));

        // Each new block's colour drifts from the last one: hue by 0.023 to 0.049, and saturation
        // and value by 0.04 each.
        Material border = Stack(0).Border.GetComponent<Renderer>().material;
        ColorManager.HSVColor before = block.blockColor, after = Moving().blockColor;
        Assert.InRange(Math.Abs(after.H - before.H), 0.023f, 0.049f);
        Assert.Equal(0.04f, Math.Abs(after.S - before.S), 3);
        Assert.Equal(0.04f, Math.Abs(after.V - before.V), 3);
        // The perfect border's _Transparency is still at least 0.5 after 0.25 s and reaches 0 by
        // 0.75 s.
        Do("wait 0.25");
        Assert.InRange(border.GetFloat("_Transparency"), 0.5f, 1);
        Do("wait 0.5");
        Assert.Equal(0, border.GetFloat("_Transparency"), 3);
    }
}
