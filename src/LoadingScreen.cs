/*
 * Shows the Splash child from showSplash until the flow leaves the LOADING state, then hides it
 * and stops listening.
 */
using UnityEngine;

/// <summary>
/// Shows the "Splash" child while the flow is LOADING.
/// </summary>
public class LoadingScreen : MonoBehaviour {
    public static LoadingScreen instance;

    private GameObject splash;

    void Awake() {
        instance = this;
    }

    public void showSplash() {
        // The splash child is found only here, so showSplash must run before any state change
        // reaches the listener.
        splash = transform.Find("Splash").gameObject;
        splash.SetActive(true);
        VeltenixFlow.instance.eventStateChange.AddListener(onVeltenixFlowStateChange);
    }

    void onVeltenixFlowStateChange(VeltenixFlow.State oldstate, VeltenixFlow.State newstate) {
        if (newstate != VeltenixFlow.State.LOADING) {
            splash.SetActive(false);
            // The listener removes itself after the first state that is not LOADING, so later
            // changes do not touch the splash.
            VeltenixFlow.instance.eventStateChange.RemoveListener(onVeltenixFlowStateChange);
        }
    }
}
