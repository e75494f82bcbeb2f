/*
 * Drives the placement effect: four arrows are moved to the given corners and shown, all arrows
 * can switch to one texture, and particles are played at a point. The arrows array must hold at
 * most four entries, one per corner.
 */
using UnityEngine;

public class ArrowEffect : MonoBehaviour
{
    public GameObject[] arrows;
    public Texture[] textures;
    public ParticleSystem particles;

    public void PositionArrows(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
    {
        Vector3[] corners = { a, b, c, d };

        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].transform.position = corners[i];
            arrows[i].SetActive(true);
        }
    }

    public void SetTexture(int i)
    {
        foreach (GameObject arrow in arrows)
        {
            // The index i selects from textures, so it must be below its length.
            arrow.GetComponent<Renderer>().material.SetTexture("_MainTex", textures[i]);
        }
    }

    public void ShootParticles(Vector3 position)
    {
        particles.transform.position = position;
        particles.Play();
    }
}
