/*
 * Steers an AI horse toward the children of Waypoints once the player's static startRace flag
 * turns on. On its first race frame it sets its animation speed once: the player's MaxSpeed minus
 * one of four randomly chosen offsets. Each opponent therefore starts somewhat below the player's
 * top speed.
 */
using UnityEngine;

public class OpponentControler : MonoBehaviour {

	public Transform[] Waypoint;
	public GameObject Waypoints;
	int currentPoint=0;

	

	
	float dist=0;
	
	public PlayerControler Player;
	
	Animator anim;
	public float[] RandomFloat;
	public float MinusValue;
	
	public float CurrentSpeed;
	public float startSpeed;
	bool once=true;
	void Awake()
	{
		
		// Awake fills the offsets so they exist before Start picks from them.
		RandomFloat=new float[4]{0.08f,0.10f,0.12f,0.14f};
	}

	void Start()
	{
		
		int RandomNo=Random.Range(0,4);
		MinusValue=RandomFloat[RandomNo];
		
		Player=FindObjectOfType(typeof(PlayerControler)) as PlayerControler;
		once=true;
		
		Waypoint=new Transform[Waypoints.transform.childCount];
		
		for(int i=0;i<Waypoints.transform.childCount;i++)
		{
			Waypoint[i]=Waypoints.transform.GetChild(i);
		}




		anim=GetComponent<Animator>();
		// Example: a MaxSpeed of 0.9 with the 0.12 offset gives a start speed of 0.78.
		startSpeed=Player.MaxSpeed-MinusValue;
		CurrentSpeed=startSpeed;
		
	}


	void Update () 
	{

		if(PlayerControler.startRace)
		{
			if(once)
			{
				anim.speed=startSpeed;
				anim.SetBool("Gallop",true);
				once=false;
			}

			// Turns only a fraction of the way toward the current waypoint each frame, scaled by
			// deltaTime, so heading changes are gradual.
			Quaternion quat= Quaternion.LookRotation(Waypoint[currentPoint].position-transform.position);
			transform.rotation=Quaternion.Slerp(transform.rotation,quat,Time.deltaTime);
		
			 dist=Vector3.Distance(transform.position,Waypoint[currentPoint].position);

		
		if(dist<1f)
		{		
			// Stops advancing at the last waypoint and keeps heading for it instead of wrapping.
			if(currentPoint<Waypoint.Length-1)
			currentPoint++;
		}
}
		
	}
}
