using UnityEngine;

public class SoundEffects : MonoBehaviour {

	public AudioClip[] clips;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	/// <summary>
	/// The index must be within clips or this throws.
	/// </summary>
	public void PlayClip(int i)
	{

		GetComponent<AudioSource>().PlayOneShot(clips[i]);
	}
}
