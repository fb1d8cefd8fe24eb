/*
 * When the Player enters, shows the start button, swaps cameras and destroys this trigger so it
 * fires once.
 */
using UnityEngine;

public class OnTriggerPlayer : MonoBehaviour {

	public GameObject Playercam,otherCam,StartBtn;


	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag=="Player")
		{
			StartBtn.SetActive (true);
			Playercam.SetActive (false);
			otherCam.SetActive (true);
			Destroy (gameObject);
		}
	}
}
