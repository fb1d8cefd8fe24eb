/*
 * Sets animator bools when this object enters trigger volumes tagged Cage or End, each at most
 * once.
 */
using UnityEngine;

public class OnTriggerCage : MonoBehaviour {
	
	public Animator anim;

	/// <summary>
	/// These guards stop a second entry into the same tagged volume from setting the bool again.
	/// </summary>
	bool cageOnce=true;
	bool endOnce=true;
	
	// Use this for initialization
	void Start () {

		// Replaces any Animator assigned in the Inspector with the one on this object.
		anim=GetComponent<Animator>();
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnTriggerEnter(Collider Other)
	{

		if(Other.gameObject.tag=="Cage" && cageOnce==true)
		{

			anim.SetBool("Stop",true);
			cageOnce=false;
		}


		if(Other.gameObject.tag=="End" && endOnce==true)
		{
			
			anim.SetBool("EndRace",true);
			endOnce=false;
		}
					
		
		
	}

	
}
