/*
 * Keeps HighScoreIndicator over the block set by PlaceAt: each frame it projects the block into
 * main-camera screen space, takes that as a fraction of the screen and maps it to local
 * coordinates centered on the UI camera's pixel size.
 */
using UnityEngine.UI;
using UnityEngine;

public class InGameUIManager : MonoBehaviour
{
    public Camera MainCamera;
    public Camera UICamera;

    public GameObject NextTargetIndicator;
    public GameObject HighScoreIndicator;

    public GameObject currentBlock;

    public void PlaceAt(GameObject block)
    {
        currentBlock = block;
    }

    void Update()
    {
        if (currentBlock != null)
        {
            Vector3 worldScreen = MainCamera.WorldToScreenPoint(currentBlock.transform.position);                

            // A block at screen center gives 0.5, 0.5 and a local position of 0, 0.
            Vector2 percent = new Vector3(worldScreen.x / Screen.width, worldScreen.y / Screen.height, 0);

            HighScoreIndicator.transform.localPosition = new Vector2(this.UICamera.pixelWidth * percent.x - this.UICamera.pixelWidth / 2,
                (this.UICamera.pixelHeight) * percent.y - (this.UICamera.pixelHeight / 2));
        }
    }
}
