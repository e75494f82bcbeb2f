using UnityEngine;
using System.Collections;

public class DailyButton :MonoBehaviour  {
    public UILabel dailyLabel;//réference pour le label du timer si il est pas dispo

    public GameObject glowSprite;

    public enum State//nos different states
    {
        UNAVAILABLE=0,
        AVAILABLE=1,   

    }
        
    private State state;//variable du state actuel
    private UIButton button;
    private bool started = false;
	private void Awake () {
		button = GetComponent<UIButton>();
	}

    private void Start()
    {
        started = true;
        setState(State.UNAVAILABLE);

    }

    void OnEnable()
    {
        glowSprite.transform.position = this.transform.position;
        // Unity stops coroutines when the object is disabled, so each enable restarts the loop.
        // Only the first enable runs before Start, so only that one waits a second before its
        // first update.
        StartCoroutine(updateLabel(!started));
    }

    IEnumerator updateLabel(bool delayBeforeStart = false)
    {
        if (delayBeforeStart)
        {
            yield return new WaitForSeconds(1.0f);
        }
                      
        while (true)
        {
            if (state == State.UNAVAILABLE)//si je suis indispo j'ai besoin de remettre a jour mon label
            {
                int seconds = getSecondsUntilReward();// on récupere les secondes actuels

                // The cast truncates toward zero, so the state only flips once the reward time is
                // at least a full second past. At exactly 0 the label shows 00:00:00 for one more
                // tick.
                if (seconds < 0)
                {
                    setState(State.AVAILABLE);//on change l'état en disponble
                }
                else
                {
                    dailyLabel.text = getTimeString(seconds);//et on met a jour notre label
                }
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    string getTimeString(int d)//formatage du string
    {
        float hours, min, sec;
        // The integer division runs before Floor. 3725 gives 01:02:05. Hours are not capped, so
        // 100000 gives 27:46:40.
        hours = Mathf.Floor(d / 3600);
        min = Mathf.Floor((d % 3600) / 60);
        sec = Mathf.Floor((d % 3600) % 60);
        return (hours < 10 ? "0" : "") + hours + ":" + (min < 10 ? "0" : "") + min + ":" + (sec < 10 ? "0" : "") + sec;
    }

    public void setState(State newState)//on met a jour nos states
    {
        if (newState == State.AVAILABLE)//si le timer est dispo
        {
            GetComponent<TweenRotation>().enabled = true;//et on demarre l'animation du bouton
            button.isEnabled = true;
            glowSprite.SetActive(true);
			dailyLabel.text = string.Empty;

		}
        else if (newState == State.UNAVAILABLE)//sinon si il est pas dispo
        {
            GetComponent<TweenRotation>().enabled = false;//initialisation du tween et remettre en place le bouton
            // Stopping the tween leaves the button at whatever angle the spin reached, so the
            // rotation is reset here.
            transform.localRotation = Quaternion.identity;
            button.isEnabled = false;
            glowSprite.SetActive(false);
            dailyLabel.text = "...";
        }
        // Once AVAILABLE, the loop stops refreshing the label. Only a call to
        // setState(UNAVAILABLE) from outside resumes the countdown.
        state = newState;//on remet a jour le state
    }

    public int getSecondsUntilReward()
    {
        System.TimeSpan timeDifference = SaveGameSystem.instance.getNextDailyTime() - System.DateTime.Now;
        
        return (int)timeDifference.TotalSeconds;
    }

    public void Shake()
    {
        iTween.ShakeRotation(gameObject, new Vector3(10, 10, 10), 0.3f);
    }



}
