using UnityEngine;

/// <summary>
/// Opens the popups among its children, one at a time. A popup is open while it is active.
/// </summary>
public class PopupManager : MonoBehaviour {
    public static PopupManager instance;

    void Awake() {
        instance = this;
    }

    public bool showPopup<T>() where T : Popup {
        if (getCurrentPopup() != null) {
            return false;
        }
        T[] popups = GetComponentsInChildren<T>(true);
        return popups.Length > 0 && popups[0].show();
    }

    public Popup getCurrentPopup() {
        foreach (Popup popup in GetComponentsInChildren<Popup>(true)) {
            if (popup.gameObject.activeSelf) {
                return popup;
            }
        }
        return null;
    }
}
