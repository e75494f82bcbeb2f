/*
 * Each time the object is enabled, it tweens the material's _Transparency from 0 to 1 over 0.3
 * seconds, and the completion callback then tweens it back to 0 over 0.4 seconds.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour
{
	public bool setSize = false;
	
	private Renderer renderer;

	void OnEnable()
	{
		if (setSize)
			SetSize();
		
		renderer = GetComponent<Renderer>();
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.3f,
			"easetype", iTween.EaseType.easeInCubic, "onupdate", "UpdateTransparency", "oncomplete", "TurnOffTransparency"));
	}
	
	float UpdateTransparency(float t)
	{
		renderer.material.SetFloat("_Transparency", t);
		return t;
	}
	
	void TurnOffTransparency()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "time", 0.4f,
			"easetype", iTween.EaseType.easeOutCubic, "onupdate", "UpdateTransparency"));
	}

	void SetSize()
	{
		Vector3 parentScale = gameObject.transform.parent.transform.localScale;
		// A local scale of (p+0.2)/p under a parent scale of p adds 0.2 units; for example, a
		// parent x of 2 gives 1.1.
		transform.localScale = new Vector3((parentScale.x + 0.2f) / parentScale.x, (parentScale.z + 0.2f) / parentScale.z, transform.localScale.z);
	}
}
