/*
 * Shows and hides a menu of buttons in response to the game flow's state changes, and routes each
 * click to the flow, popup or audio systems. Awake caches child objects and subscribes to the
 * flow's state event. Start hides buttons according to the configuration, then enables the grid
 * layout. The panel is shown only when entering the start or lost screen from some other state,
 * and is hidden on every other state. The like button opens a URL and, one second later, unlocks
 * characters priced -1.
 */
using UnityEngine;

public class FlowButtons : MonoBehaviour {
    private string like_Url;
    private GameObject buttonSoundOn, buttonSoundOff;
    private Transform shopNewNotif;

   
	private void Awake () {
        buttonSoundOn = transform.Find("Button_SoundOn").gameObject;
        buttonSoundOff = transform.Find("Button_SoundOff").gameObject;
        shopNewNotif = transform.Find("Grid/2 Button_Shop/New");

       // This subscription is what brings the panel back, since hide deactivates the whole object
       // and nothing else here reactivates it.
       VeltenixFlow.instance.eventStateChange.AddListener(onVeltenixFlowStateChange);
	}

    private void Start()
    {
        like_Url = VeltenixFlow.instance.configuration.Facebook_buy_Url;
        
        //Shop
        transform.Find("Grid/2 Button_Shop").gameObject.SetActive(VeltenixFlow.instance.configuration.charactersEnabled);

        if (VeltenixFlow.instance.configuration.storeTarget == VeltenixFlowConfiguration.StoreTarget.FRENCH_PREMIUM)//si le store target est french premium on n'affiche pas
        {
            transform.Find("Grid/0 Button_Like").gameObject.SetActive(false);
            transform.Find("Grid/1 Button_Star").gameObject.SetActive(false);
            transform.Find("Grid/3 Button_Stats").gameObject.SetActive(false);
            transform.Find("Grid/4 Button_Noads").gameObject.SetActive(false);

        }

        // Enabled only after the buttons above are deactivated, so the grid runs with its final
        // set of children.
        transform.Find("Grid").GetComponent<UIGrid>().enabled = true;
    }

    void OnEnable()
    {
        transform.Find("Grid").GetComponent<TweenPosition>().enabled = true;
        // Resetting the tween replays the grid's slide-in each time the panel is enabled.
        transform.Find("Grid").GetComponent<TweenPosition>().ResetToBeginning();
    }

	private void onVeltenixFlowStateChange (VeltenixFlow.State oldstate, VeltenixFlow.State newstate) {
        if (newstate == VeltenixFlow.State.START_SCREEN || newstate == VeltenixFlow.State.LOST_SCREEN)
        {
            // Moving directly between the two screens leaves the panel as it is, e.g. START_SCREEN
            // to LOST_SCREEN returns here without calling show.
            if (oldstate == VeltenixFlow.State.START_SCREEN || oldstate == VeltenixFlow.State.LOST_SCREEN)
            {
                return;
            }
            buttonSoundOff.GetComponent<Animator>().enabled = false;
			buttonSoundOn.GetComponent<Animator>().enabled = false;

            show();
		} else {
			hide ();
		}
	}

    void show()
    {
        // The badge is recomputed on every show, so it stays current after purchases.
        shopNewNotif.gameObject.SetActive(CharacterManager.instance.canBuyAnyCharacter());
		gameObject.SetActive (true);
	}

	void hide() {
		gameObject.SetActive (false);
	}

    ///////////// Unlock after like


    void likeUnlock()
    {
        Character[] chars = CharacterManager.instance.characters;
        for (int i = 0; i < chars.Length; i++)
        {
            // Characters priced -1 that the save doesn't hold yet are unlocked, and each unlock
            // turns on the shop badge.
            if (chars[i].price == -1 && !SaveGameSystem.instance.hasCharacter(chars[i]))
            {
                SaveGameSystem.instance.unlockCharacter(chars[i]);
                shopNewNotif.gameObject.SetActive(true);
            }
        }

    }
    /////////////
    
    
    #region Bouton on click

    public void onLikeClick()
    {

        Application.OpenURL(like_Url);
        // Invoke finds likeUnlock by its name, so renaming that method breaks this call.
        Invoke("likeUnlock",1.0f);
    }
	
	public void onStarClick(){
	
		PopupManager.instance.showPopup<Popup_Rate>();
	}

	public void onShopClick(){
		VeltenixFlow.instance.setState(VeltenixFlow.State.SHOP_SCREEN);
	}

    public void onStatsClick()
    {
       
        PopupManager.instance.showPopup<Popup_GameServices>();
    }

    public void onNoadsClick()
    {

        PopupManager.instance.showPopup<Popup_IAP>();
    }
	//boutton reactive le son
	public void onSound_turnOn(){
        // Each sound toggle sets both the flow's sound flag and the audio volume, then swaps which
        // of the two buttons is visible.
        VeltenixFlow.instance.switchSound(true); 
		Audio.instance.setVolume (1);
        buttonSoundOn.SetActive(true);
		buttonSoundOff.SetActive(false);
		//anim reappear
		buttonSoundOn.GetComponent<Animator>().enabled = true;
	}
	
	//boutton désactive le son
	public void onSound_turnOff(){
		VeltenixFlow.instance.switchSound(false); 
		Audio.instance.setVolume (0);
        buttonSoundOn.SetActive(false);
		buttonSoundOff.SetActive(true);
		//anim reappear
		buttonSoundOff.GetComponent<Animator>().enabled = true;
	}
	
	#endregion
}
