using UnityEngine;

/// <summary>
/// The game's sounds: one child with an AudioSource per sound, played by the child's name.
/// </summary>
public class Audio : MonoBehaviour {
    public static Audio instance;

    void Awake() {
        instance = this;
    }

    public void playName(string name) {
        Transform child = transform.Find(name);
        if (child == null) {
            Debug.LogWarning("[WARNING] No sound named " + name);
            return;
        }
        child.GetComponent<AudioSource>().Play();
    }

    public void setVolume(float volume) {
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true)) {
            source.volume = volume;
        }
    }
}
