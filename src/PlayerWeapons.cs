using UnityEngine;

/// <summary>
/// The weapons the player carries are the children of this object.
/// </summary>
public class PlayerWeapons : MonoBehaviour {

	public void ShowWeapons(bool show)
	{
		foreach (Transform weapon in transform)
		{
			weapon.gameObject.SetActive (show);
		}
	}
}
