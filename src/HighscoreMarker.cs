/*
 * Moves the marker to the given height, keeping x and z, shows it, and plays the Broke trigger.
 */
using UnityEngine;

public class HighscoreMarker : MonoBehaviour
{
    public Animator animator;

    public void PlaceMarker(float height)
    {
        transform.position = new Vector3(transform.position.x, height, transform.position.z);
        gameObject.SetActive(true);
    }

    public void BrokeHighscore()
    {
        animator.SetTrigger("Broke");
    }
}
