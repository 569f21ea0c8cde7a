/*
 * Animates a text label that starts at its parent's origin, rises at speed units per second and
 * fades, then destroys itself after lifeTime seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FloatingMessages : MonoBehaviour {

	public float speed = 100f;

	public float lifeTime = 2f;

	private RectTransform myRectTransform;

	private Text myText;

	private float alpha = 1f;

	IEnumerator Start () {
		myRectTransform = GetComponent<RectTransform> ();
		myText = GetComponent<Text> ();
		myRectTransform.localPosition = Vector3.zero;
		yield return new WaitForSeconds (lifeTime);
		Destroy (gameObject);
	}
	
	void Update () {
		myRectTransform.localPosition = new Vector3 (myRectTransform.localPosition.x, myRectTransform.localPosition.y + Time.deltaTime * speed, myRectTransform.localPosition.z);
		// Alpha falls one unit per second, so the text is fully transparent after 1 second, well
		// before the default 2-second destroy.
		alpha -= Time.deltaTime;
		myText.color = new Color (1,1,1, alpha);
	}
}
