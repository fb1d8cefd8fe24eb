/*
 * Enables this object's Animator on the first frame the race has started, then does nothing more.
 */
using UnityEngine;

public class Play_Animation : MonoBehaviour {

	bool once=true;


	void Start () 
	{
	once=true;


	}


	void Update () 
	{
		if(once && PlayerControler.startRace)
		{
			GetComponent<Animator>().enabled=true;
			once=false;
		}
	
	}
}
