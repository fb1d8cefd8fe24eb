using UnityEngine;

/// <summary>
/// Sets each animator flag once, on the first "Cage" and first "End" trigger hit.
/// </summary>
public class OnTriggerCage : MonoBehaviour {
	
	public Animator anim;

	/// <summary>
	/// Later trigger entries with the same tag are ignored so the bool is set once.
	/// </summary>
	bool once=true;
	bool once2=true;
	
	// Use this for initialization
	void Start () {

		anim=GetComponent<Animator>();
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnTriggerEnter(Collider Other)
	{

		if(Other.gameObject.tag=="Cage" && once==true)
		{

			anim.SetBool("Stop",true);
			once=false;
		}


		if(Other.gameObject.tag=="End" && once2==true)
		{
			
			anim.SetBool("EndRace",true);
			once2=false;
		}
					
		
		
	}

	
}
