// Host-side members that Unity does not have: what the console host and the tests use to play the
// engine's part (lay out scenes, run frames, set the pointer and the screen, reset the world).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Host {
        // every log line of the game and the stand-ins, in order
        public static readonly List<string> log = new List<string>();
        public static bool echo = true;

        public static void Print(string line) {
            log.Add(line);
            if (echo) Console.WriteLine(line);
        }

        public static void RegisterScene(string name, Action build) => Engine.sceneBuilders[name] = build;

        // Loads the first scene: it is laid out, then awakened, and becomes the active scene.
        public static void LoadScene(string name) {
            Engine.LoadScene(name);
            Engine.activeScene = name;
        }

        // Turns a GameObject (and its children) into an asset: never awakened, updated or found.
        public static void MakeAsset(GameObject prefab) => Engine.MakeAsset(prefab);

        public static void SetScreen(int width, int height) {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetDataPath(string path) {
            System.IO.Directory.CreateDirectory(path);
            Application.persistentDataPath = path;
        }

        // The pointer (mouse or touch) that the next frames see.
        public static void SetPointer(bool down, Vector2 screenPoint) {
            Input.nextDown = down;
            Input.nextPosition = screenPoint;
        }

        public static void RunFrame(float seconds) => Engine.RunFrame(seconds);

        // Runs frames of frameSeconds until the given game time has passed.
        public static void Run(float seconds, float frameSeconds = 1 / 60f) {
            for (float t = 0; t < seconds - 1e-4f; t += frameSeconds) RunFrame(Mathf.Min(frameSeconds, seconds - t));
        }

        public static IReadOnlyList<string> TriggersOf(Animator animator) => animator.triggers;

        public static void Quit() => PlayerPrefs.Save();

        // Empties the world and puts every stand-in back to its start, for the next test.
        public static void Reset() {
            Engine.Clear();
            Time.Clear();
            Input.Clear();
            PlayerPrefs.Clear();
            Random.Clear();
            Application.Clear();
            AudioListener.Clear();
            Heyzap.HeyzapAds.Clear();
            Heyzap.HZBannerAd.Clear();
            Heyzap.HZInterstitialAd.Clear();
            Heyzap.HZIncentivizedAd.Clear();
            Advertisements.Advertisement.Clear();
            Analytics.Analytics.Clear();
            log.Clear();
        }
    }
}
