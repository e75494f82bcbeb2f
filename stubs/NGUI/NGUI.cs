// Stand-in for the NGUI widgets: labels and buttons keep their values, the grid and tweens move transforms, nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;

    void OnEnable()
    {
        int slot = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
                child.localPosition = new Vector3(slot++ * cellWidth, 0, 0);
        }
    }
}

public class TweenPosition : MonoBehaviour
{
    public Vector3 from, to;
    public float duration = 1f;
    float elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        float p = elapsed >= duration ? 1f : elapsed / duration;
        transform.localPosition = from + (to - from) * p;
        if (p >= 1f)
            enabled = false;
    }

    public void ResetToBeginning()
    {
        elapsed = 0f;
        transform.localPosition = from;
    }
}

public class TweenRotation : MonoBehaviour
{
    public Vector3 from, to;
    public float duration = 1f;
    float elapsed;

    void Update()
    {
        // The tween always loops here by wrapping the elapsed time, unlike NGUI's tweens, whose
        // style can also play once or ping-pong.
        elapsed = (elapsed + Time.deltaTime) % duration;
        transform.localEulerAngles = from + (to - from) * (elapsed / duration);
    }
}

public class UIFont : MonoBehaviour
{
}
