using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base class of a game run by VeltenixFlow. The game raises these events and VeltenixFlow
/// drives it through play, reset, revive and switchSound.
/// </summary>
public abstract class VeltenixFlowImplementation : MonoBehaviour {
    public UnityEvent eventFinish = new UnityEvent();
    public UnityEvent eventResetReady = new UnityEvent();
    public UnityEvent eventTakeScreenshot = new UnityEvent();
    public VeltenixFlow.IntEvent eventAddCoins = new VeltenixFlow.IntEvent();
    public VeltenixFlow.IntEvent eventAddScore = new VeltenixFlow.IntEvent();

    public virtual void Awake() {
    }

    public abstract void play();

    public abstract void reset(Character character);

    public abstract void revive();

    public abstract void switchSound(bool state);
}
