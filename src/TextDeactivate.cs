/*
 * Hides its object one second after each activation, so messages disappear by themselves.
 */
using UnityEngine;

public class TextDeactivate : MonoBehaviour {

	void OnEnable()
	{
		Invoke("Deactivate",1);
	}

	public void Deactivate()
	{

		gameObject.SetActive(false);
	}

}
