using System;
using System.Collections;
using UnityEngine;

public class ScreenshotTaker : MonoBehaviour {
    public static ScreenshotTaker instance;

    void Awake() {
        instance = this;
    }

    public void takeScreenshot(Action callback) {
        Application.CaptureScreenshot("Screenshot.png");
        StartCoroutine(afterScreenshot(callback));
    }

    // the screen is captured at the end of the frame, so the callback waits for the next one
    IEnumerator afterScreenshot(Action callback) {
        yield return null;
        if (callback != null) {
            callback();
        }
    }
}
