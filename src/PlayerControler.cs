/*
 * Runs the player's horse: steering along child waypoints, decaying animation speed, a timed boost
 * bar and the speed bar display. StartRace sets the static startRace flag that other scripts poll.
 * The first race frame then sets the start speed and schedules ReduceSpeed to repeat. Boost takes
 * two presses: the first starts StartCalculating, which slides the arrow up the bar over three
 * seconds, and the second grades the arrow's height and may raise the speed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class PlayerControler : MonoBehaviour {

	public Transform[] Waypoint;
	public GameObject Waypoints;
	int currentPoint=0;
	
	float dist=0;


	public Image speedBar;
	
	/// <summary>
	/// Set by the second boost press to end the sweep early; the sweep clears it again on exit.
	/// </summary>
	bool StopCorutine=false;
	float BoostValue=0f;
	
	bool BoostClickFirst=true;
	bool BoostClickSecond=false;
	
	public Image BoostArrows;
	public GameObject BoostBar,Textshow;
	
	Animator anim;
	
	public float MinSpeed;
	public float MaxSpeed;
	public float startSpeed;
	
	public float CurrentSpeed;
	
	IEnumerator ArrowCoroutine,BarEffectCoroutine;
	
	bool hintOnce=true;
	public GameObject Hint;
	bool ClickAgain=false;
	
	/// <summary>
	/// Static so other scripts can poll it without a reference. Start resets it to false each time
	/// this scene's player starts.
	/// </summary>
	public static bool startRace=false;
	bool once=true;
	
	void OnEnable()
	{
		PositionManager.RaceFinishedEvent+= new PositionManager.RaceFinished(CheckFinishStatus);
	}
	void OnDisable()
	{
		PositionManager.RaceFinishedEvent-= new PositionManager.RaceFinished(CheckFinishStatus);
	}
	
	public void CheckFinishStatus()
	{
	}
	
	void Awake()
	{

		// Example: a stored SpeedValue of 100 gives MaxSpeed 0.5 + 0.4 = 0.9. With nothing stored
		// it is 0.5.
		MaxSpeed=0.5f+PlayerPrefs.GetFloat("SpeedValue")/250;

	}
	
	// Use this for initialization
	void Start () 
	{
		
		
		GetComponent<Animator>().applyRootMotion=true;
		
		
		
		Waypoint=new Transform[Waypoints.transform.childCount];
		
		for(int i=0;i<Waypoints.transform.childCount;i++)
		{
			Waypoint[i]=Waypoints.transform.GetChild(i);
		}
		 
		once=true;
		startRace=false;
		
		BoostClickFirst=true;
		BoostClickSecond=false;
		
		StopCorutine=false;
		
		// Only created here, not started. Boost builds a fresh iterator on each first press,
		// because a finished C# iterator cannot be rerun.
		ArrowCoroutine=StartCalculating(3f);
		
		anim=GetComponent<Animator>();
		
		CurrentSpeed=startSpeed;
	}
	
	// Update is called once per frame
	void Update()
	{

		
		if(startRace)
		{
			Quaternion quat= Quaternion.LookRotation(Waypoint[currentPoint].position-transform.position);
			transform.rotation=Quaternion.Slerp(transform.rotation,quat,Time.deltaTime);
			
			transform.LookAt(Waypoint[currentPoint].transform.position);
			
			dist=Vector3.Distance(transform.position,Waypoint[currentPoint].position);
			
			if(dist<1f)
			{
				
				// Holds at the last waypoint rather than wrapping to the first.
				if(currentPoint<Waypoint.Length-1)
					currentPoint++;
				
				
			
			
			}
			// Runs every frame, so a boost or decay outside the range is pulled back on the next
			// frame. The start speed set just below is clamped one frame later.
			anim.speed=Mathf.Clamp(anim.speed, MinSpeed, MaxSpeed);
			
			if(once)
			{
				anim.speed=startSpeed;
				
				// The decay interval grows with stamina. Example: a StaminaValue of 125 calls
				// ReduceSpeed every 1 second, starting after 1 second.
				InvokeRepeating("ReduceSpeed",1,0.5f+PlayerPrefs.GetFloat("StaminaValue")/250);
				
				once=false;
			}
			
			CurrentSpeed=anim.speed;
			
			// Fill is the fraction of MaxSpeed, between 0 and 1 once the clamp has applied.
			speedBar.fillAmount=CurrentSpeed/MaxSpeed;
		
		}
	}
	
	
	
	public void StartRace()
	{
		startRace=true;
		
		anim.SetBool("Gallop",true);
	}
	
	/// <summary>
	/// Multiplies the speed by a factor chosen from the stored AccValue band, so higher values lose
	/// less per call. Example: AccValue 195 uses 0.97, turning 0.8 into 0.776. Values of 160 or
	/// less, or 251 and above, leave the speed unchanged.
	/// </summary>
	public void ReduceSpeed()
	{
		
		if(PlayerPrefs.GetFloat("AccValue")<=180 && PlayerPrefs.GetFloat("AccValue")>160)
		{
			anim.speed=anim.speed*0.95f;
		}
		else if(PlayerPrefs.GetFloat("AccValue")<=190 && PlayerPrefs.GetFloat("AccValue")>180)
		{
			anim.speed=anim.speed*0.96f;
		}
		else if(PlayerPrefs.GetFloat("AccValue")<=200 && PlayerPrefs.GetFloat("AccValue")>190)
		{
			anim.speed=anim.speed*0.97f;
		}
		else if(PlayerPrefs.GetFloat("AccValue")<=230 && PlayerPrefs.GetFloat("AccValue")>200)
		{
			anim.speed=anim.speed*0.98f;
		}
		else if(PlayerPrefs.GetFloat("AccValue")<251 && PlayerPrefs.GetFloat("AccValue")>230)
		{
			anim.speed=anim.speed*0.99f;
		}
		
		
	}
	
	
	
	
	
	public void Boost()
	{
		
		// First press: restarts the arrow sweep and arms the grading press.
		if(BoostClickFirst==true)
		{
			ArrowCoroutine=StartCalculating(3f);
			StartCoroutine(ArrowCoroutine);
			BoostClickSecond=true;
			BoostClickFirst=false;
			
		}
		else if(BoostClickSecond==true)
		{
			// BoostValue is the arrow height on a 0 to 300 scale. A height of 210 to 220 sets full
			// speed; 200 to 210 and 220 to 240 add 0.5, clamped next frame; above 240 or below 200
			// only shows feedback. Exactly 200 matches no branch.
			if(BoostValue>210 && BoostValue<=220)
			{
				BarEffectCoroutine=Bar_Effect(1,"Perfect");
				anim.speed=MaxSpeed;
				StartCoroutine(BarEffectCoroutine);
			}
			else if(BoostValue>220 && BoostValue<=240)
			{
				
				BarEffectCoroutine=Bar_Effect(1,"Good");
				anim.speed=anim.speed+0.5f;
				
				StartCoroutine(BarEffectCoroutine);
			}
			
			
			
			else if(BoostValue>240)
			{
				BarEffectCoroutine=Bar_Effect(1,"Late");
				
				StartCoroutine(BarEffectCoroutine);
			}
			
			
			else if(BoostValue<=210 && BoostValue>200)
			{
				BarEffectCoroutine=Bar_Effect(1,"Good");
				anim.speed=anim.speed+0.5f;
				StartCoroutine(BarEffectCoroutine);
			}
			else if(BoostValue<200)
			{
				BarEffectCoroutine=Bar_Effect(1,"Early");
				StartCoroutine(BarEffectCoroutine);
			}
			
			
			// Makes the running sweep leave its loop, which then resets the arrow and both press
			// flags.
			StopCorutine=true;
			
			BoostClickSecond=false;
			BoostClickFirst=true;
			
		}
		
		
	}
	
	
	/// <summary>
	/// Moves the boost arrow linearly from 0 to 300 over overTime seconds and copies its height
	/// into BoostValue each frame. Example: 1.5 s into a 3 s sweep, the arrow sits at 150.
	/// </summary>
	IEnumerator StartCalculating(float overTime)
	{
		float startTime= Time.time;
		

			
		
		while(Time.time< startTime + overTime && !StopCorutine)
		{
			
			BoostArrows.rectTransform.anchoredPosition=new Vector3(0,Mathf.Lerp(0,300,(Time.time-startTime)/overTime),0);
			
			BoostValue=BoostArrows.rectTransform.anchoredPosition.y;
			
			// In Scene1, the first time the arrow enters the Perfect band, time is frozen and a
			// hint is shown until ClickBoostAgain. Time.time stops advancing meanwhile, so the
			// arrow holds in the band.
			if(Application.loadedLevelName=="Scene1")
			{
				if(hintOnce && BoostValue>210 && BoostValue<=220)
				{
					
					Time.timeScale=0;
					Hint.SetActive(true);
					ClickAgain=true;
					hintOnce=false;
				}
				
			}
			
			yield return null;
			
			
		}
		
		// Runs whether the sweep timed out or was cut short, so an unanswered first press also
		// re-arms the next one.
		StopCorutine=false;
		BoostValue=0;
		BoostArrows.rectTransform.anchoredPosition=Vector3.zero;
		BoostClickSecond=false;
		BoostClickFirst=true;
		
	}
	
	/// <summary>
	/// Acts only while a hint pause is pending, so other presses do not unfreeze time.
	/// </summary>
	public void ClickBoostAgain()
	{
		
		if(ClickAgain==true)
		{
			Time.timeScale=1;
			
			Hint.SetActive(false);
			
			ClickAgain=false;
		}
		
		
	}
	
	/// <summary>
	/// Shows the grade text and plays the bar clip matching Value. Any other Value only activates
	/// Textshow.
	/// </summary>
	IEnumerator Bar_Effect(float overTime,string Value)
	{
		Textshow.SetActive(true);
		
		switch(Value)
		{
			
		case "Perfect":
			BoostBar.GetComponent<Animation>().Play("Perfect");
			Textshow.GetComponent<Text>().text="PERFECT";
			Textshow.GetComponent<Text>().color=Color.green;
			break;
			
		case "Good":
			
			BoostBar.GetComponent<Animation>().Play("Good");
			
			Textshow.GetComponent<Text>().text="GOOD";
			Textshow.GetComponent<Text>().color=Color.green;
			break;
			
		case "Late":
			BoostBar.GetComponent<Animation>().Play("LateAnimation");
			Textshow.GetComponent<Text>().color=Color.red;
			Textshow.GetComponent<Text>().text="LATE";
			break;
			
		case "Early":
			
			BoostBar.GetComponent<Animation>().Play("Early");
			Textshow.GetComponent<Text>().text="EARLY";
			Textshow.GetComponent<Text>().color=Color.yellow;
			break;
			
		}
		
		
		
		yield return new WaitForSeconds(overTime);
		
		
	}
}
