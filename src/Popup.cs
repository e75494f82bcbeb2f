using UnityEngine;

/// <summary>
/// A popup under PopupManager: open while its object is active.
/// </summary>
public class Popup : MonoBehaviour {

    // opens the popup; false when it refuses to open
    public virtual bool show() {
        gameObject.SetActive(true);
        return true;
    }

    public void hide() {
        gameObject.SetActive(false);
    }
}
