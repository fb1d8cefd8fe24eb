/*
 * Moves this object along the children of Waypoints at one unit per second, looping back to the
 * first after the last.
 */
using UnityEngine;
public class RotateCamera : MonoBehaviour {
	
	
	
	public Transform[] Waypoint;
	public GameObject Waypoints;
	int currentPoint=0;
	
	public Transform LookTarget;
	
	float dist=0;
	// Use this for initialization




	void Start () 
	{


		// The path is Waypoints' children in hierarchy order.
		Waypoint=new Transform[Waypoints.transform.childCount];
		
		for(int i=0;i<Waypoints.transform.childCount;i++)
		{
			Waypoint[i]=Waypoints.transform.GetChild(i);
		}
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		
		
		
		// MoveTowards limits each step to deltaTime units and never overshoots the target.
		transform.position=Vector3.MoveTowards(transform.position, Waypoint[currentPoint].position, Time.deltaTime);
		
		dist=Vector3.Distance(transform.position,Waypoint[currentPoint].position);
		
		
		if(dist<1f)
		{
			
			if(currentPoint<Waypoint.Length)
			{
			
				// Wraps to the first waypoint, where the horse controllers stop at their last.
				if(currentPoint==Waypoint.Length-1)
				{
					currentPoint=0;
				}
				else
				{
					
				currentPoint++;
				}
			}
			
			
		}
		
		
	}		
}
