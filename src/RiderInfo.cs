/*
 * Times one rider from the race start and records its finishing place. A rider reaching the Finish
 * trigger stops its timer and appends itself to PositionManager.Riders. Riders still unrecorded
 * when RaceFinishedEvent fires append themselves too, with the static Penalty added to their time.
 * Place numbers come from the shared static counter, so they follow the order of these appends.
 */
using UnityEngine;
using UnityEngine.UI;
public class RiderInfo : MonoBehaviour {

	public float Mytimer;
	bool stopTimer=false;
	public string TimerString;
	
	public int MyPosition;
	public string MyName;
	public	bool triggered=false;
	public static float Penalty=1f;
	
	bool Added=false;
	bool once=true;
	// Use this for initialization
	void Start () 
	{
		if(this.gameObject.tag=="Player")
		{
			MyName="你";
		}
		
		Mytimer=0;
		stopTimer=false;
	}
	
	void OnEnable()
	{
		PositionManager.RaceFinishedEvent+= new PositionManager.RaceFinished(CheckFinishedStatus);
	}
	void OnDisable()
	{
		PositionManager.RaceFinishedEvent-= new PositionManager.RaceFinished(CheckFinishedStatus);
	}
	
	public void CheckFinishedStatus()
	{
		// Skips riders the trigger already recorded. Example: the first rider recorded here gets
		// Penalty 1, so a timer of 59.5 shows 01:00:50; the next gets 2 added.
		if(!triggered && !Added)
		{
			
			float minutes = Mathf.Floor((Mytimer+Penalty)/60);
			float Seconds = Mathf.Floor((Mytimer+Penalty)%60);
			
			float hundredths=Mathf.Floor(((Mytimer+Penalty)*100)%100);
			
			// Format is minutes:seconds:hundredths, each padded to two digits.
			TimerString= minutes.ToString("00")+":"+Seconds.ToString("00")+":"+hundredths.ToString("00");
			
			PositionManager.Riders.Add(this.gameObject);
			PositionManager.Position++;
			
			MyPosition=PositionManager.Position;
			
			Added=true;
			
			// Static increment; PositionManager.Start sets it back to 1 for each race.
			Penalty++;
			
		}
		
	}
	
	
	void Update () 
	{
		
		// Counts only after the race starts and until this rider crosses the finish.
		if(PlayerControler.startRace && !stopTimer)
		{
			Mytimer+=Time.deltaTime;
		}
		
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Added stops a rider the event already recorded from being listed twice.
		if(other.gameObject.tag=="Finish" && once && !Added)
		{
			
			float minutes = Mathf.Floor(Mytimer / 60);
			float Seconds = Mathf.Floor(Mytimer % 60);
			
			float hundredths=Mathf.Floor((Mytimer*100)%100);
			
			TimerString= minutes.ToString("00")+":"+Seconds.ToString("00")+":"+hundredths.ToString("00");
			stopTimer=true;
			triggered=true;
			PositionManager.Riders.Add(this.gameObject);
			PositionManager.Position++;
			MyPosition=PositionManager.Position;
			Added=true;
			once=false;
			
		}
		
	}
}
