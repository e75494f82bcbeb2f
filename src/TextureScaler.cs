using UnityEngine;

public class TextureScaler : MonoBehaviour
{
    //top offset along the world x and z axes, in tiles of 3 world units
    private Vector2 offset;
    private bool isLeft;

    private Vector2 sideFromScale, sideFromOffset, sideToScale, sideToOffset;
    private float sideTime, sideDuration;

    public void SetInitialOffset(float x, float y, bool isLeft)
    {
        this.isLeft = isLeft;
        offset = new Vector2(x, y);
        ApplyTop();
    }

    public Vector2 GetOffset()
    {
        return offset;
    }

    //the top texture starts at the front (+z local) end, so only a cut at the front moves it
    public void SetOffset(float cutSize, bool cutAtFront)
    {
        if (cutAtFront)
        {
            if (isLeft)
            {
                offset.y += cutSize / 3;
            }
            else
            {
                offset.x += cutSize / 3;
            }
        }
        ApplyTop();
    }

    //material 2 covers the sides along the cut axis; (0, 0, 0, false) puts it back to scale 1, offset 0
    public void SetSideTextures(float fallingSize, float newSize, float time, bool animate)
    {
        Material side = GetComponent<Renderer>().materials[2];
        sideFromScale = side.mainTextureScale;
        sideFromOffset = side.mainTextureOffset;
        sideToScale = newSize > 0 ? new Vector2(newSize / 3, 1) : Vector2.one;
        sideToOffset = new Vector2(fallingSize / 3, 0);
        sideTime = 0;
        sideDuration = animate ? time : 0;

        if (!animate)
        {
            ApplySide(1);
        }
    }

    void Update()
    {
        if (sideTime < sideDuration)
        {
            sideTime += Time.deltaTime;
            ApplySide(Mathf.Clamp01(sideTime / sideDuration));
        }
    }

    private void ApplyTop()
    {
        Material top = GetComponent<Renderer>().materials[0];
        top.mainTextureScale = new Vector2(transform.localScale.x / 3, transform.localScale.z / 3);
        //a block moving along x is turned 90 degrees, so its texture axes are swapped
        top.mainTextureOffset = isLeft ? offset : new Vector2(offset.y, offset.x);
    }

    private void ApplySide(float t)
    {
        Material side = GetComponent<Renderer>().materials[2];
        side.mainTextureScale = sideFromScale + (sideToScale - sideFromScale) * t;
        side.mainTextureOffset = sideFromOffset + (sideToOffset - sideFromOffset) * t;
    }
}
