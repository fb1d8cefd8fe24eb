/*
 * Judges the race at the finish line. Each frame it places minimap dots by each horse's z gap to
 * this object. When the Player enters its trigger, RaceFinish runs half a second later: it starts
 * ShowPosition and raises RaceFinishedEvent so riders not yet recorded append themselves to the
 * static Riders list. ShowPosition fills the result rows in list order and writes reward cash,
 * wins, mission progress and the continue flag to PlayerPrefs from the player's index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class PositionManager : MonoBehaviour {

	
	/// <summary>
	/// Parallel row arrays indexed by finishing place: row i shows Riders[i].
	/// </summary>
	public Text[] Names,positions,TimeText;
	public Image[] Images;
	
	public float []dist;
	
	public	static int Position=0;

	public Transform[] Horses;
	public	Image[] Dots;
	
	
	public static List<GameObject>Riders;
	
	
	
	bool once=true;
	
	public Transform LastPosition;
	
	public Text loseOrWinText;
	public Image loosOrWInImage;

	int LevelReward;
	
	public delegate void RaceFinished();
	public static event RaceFinished RaceFinishedEvent;
	
	public Text levelRewardText,levelRewardText2;
	void Start () 
	{

		// Win reward preview. Example: mission 3 gives 7000 + 3000 = 10000.
		LevelReward=7000+PlayerPrefs.GetInt("MissionSelected")*1000;

		 // Until a first win sets onlyOnce, the preview shows the one-time 90000 reward.
		 if(PlayerPrefs.GetInt("onlyOnce")==0)
		{
			
			levelRewardText2.text="90000";
			
			
		}
		else
		{
			levelRewardText2.text=LevelReward.ToString();
		}
		// Statics outlive scene loads, so each race resets them here.
		Position=0;
		Riders=new List<GameObject>();
		// Restarts the time penalty that riders recorded by the event add to their times.
		RiderInfo.Penalty=1;
	}
	

	void Update () 
	{

		for(int i=0;i<dist.Length;i++)
		{
			
			// Positive when a horse is behind this object on z. Its dot sits at x = 190 minus that
			// gap, so a horse 40 units back shows at 150.
			dist[i]=transform.position.z-Horses[i].transform.position.z;
			Dots[i].rectTransform.anchoredPosition=new Vector2(190-dist[i],0);
			
			
		}
	
	}


	void OnTriggerEnter(Collider other)
	{

			
			// once stops a second Player entry from finishing the race again.
			if(other.gameObject.tag=="Player" && once==true)
			{
				Invoke("RaceFinish",0.5f);
				
				Debug.Log("Finish");
				GameManager.LevelCleared=true;
				
				once=false;
			}
			
		
	}
	public void RaceFinish()
	{
		Debug.Log("Hello");
		// StartCoroutine runs ShowPosition up to its first yield before the event below is raised.
		// Its loop rereads Riders.Count on each pass, so riders added by the event are still
		// listed.
		StartCoroutine("ShowPosition");
		
		// Every rider that has not finished adds itself to Riders here in subscription order; this
		// throws if nothing is subscribed.
		RaceFinishedEvent();
	}
	
	IEnumerator ShowPosition()
	{
		Debug.Log(Riders.Count);
		for(int i=0;i<Riders.Count;i++)
		{
			
				
			if(Riders[i].tag=="Player")
			{
				// i is the 0-based place, so i==1 is second. Example: mission 2 in second place
				// earns 10000.
				if(i==1)
				{
					LevelReward=PlayerPrefs.GetInt("MissionSelected")*5000;
				}
				else if(i==2)
				{
					LevelReward=PlayerPrefs.GetInt("MissionSelected")*3000;
				}
				else if(i==3)
				{
					LevelReward=PlayerPrefs.GetInt("MissionSelected")*1000;
				}
				else
				{
					LevelReward=PlayerPrefs.GetInt("MissionSelected")*500;
				}
				
				if(i==0)
				{
					
					PlayerPrefs.SetInt("TotalWins",PlayerPrefs.GetInt("TotalWins")+1);
					// A win replaces the place reward with the base win reward, or with 90000 on
					// the first win ever.
					LevelReward=7000+PlayerPrefs.GetInt("MissionSelected")*1000;
					if(PlayerPrefs.GetInt("onlyOnce")==0)
					{
						LevelReward=90000;
						PlayerPrefs.SetInt("onlyOnce",1);
						
					}
					
					
					PlayerPrefs.SetInt("MissionSelected",PlayerPrefs.GetInt("MissionSelected")+1);
					
					loosOrWInImage.color=new Color(0,255,0,255);
					loseOrWinText.text="你赢了";
					PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash")+LevelReward);
					
					levelRewardText.text =LevelReward.ToString();
					
					// Progress is stored as the scene build index minus 2. The achievement counter
					// advances only on a new highest clear in a scene whose index is divisible by
					// 3, up to 11.
					if(PlayerPrefs.GetInt("levelscleared")<(Application.loadedLevel - 2))
					{
						PlayerPrefs.SetInt("levelscleared",(Application.loadedLevel - 2));
						if( PlayerPrefs.GetInt("AchievementNo")<11 && (Application.loadedLevel%3==0))
						{
							PlayerPrefs.SetInt("AchievementNo",PlayerPrefs.GetInt("AchievementNo")+1);
							PlayerPrefs.SetInt("Achievement",1);
						}
						
					}
					PlayerPrefs.SetInt("Continue",1);
				}
				else
				{
					PlayerPrefs.SetInt("Cash",PlayerPrefs.GetInt("Cash")+LevelReward);
					levelRewardText.text =LevelReward.ToString();
					
					loosOrWInImage.color=new Color(255,0,0,255);
					loseOrWinText.text="你输了!";
					PlayerPrefs.SetInt("Continue",0);
				}
				
				Images[i].color =new Color(255,0,0,255);
				
			}
			
			// Filled for every rider, not just the player.
			Names[i].text=Riders[i].GetComponent<RiderInfo>().MyName;
			TimeText[i].text=Riders[i].GetComponent<RiderInfo>().TimerString;
			positions[i].text=Riders[i].GetComponent<RiderInfo>().MyPosition.ToString();
			Debug.Log(Riders[i].GetComponent<RiderInfo>().MyName+" : "+Riders[i].GetComponent<RiderInfo>().MyPosition);
			
			// Yields after each row, so the rows fill in over successive frames.
			yield return new WaitForSeconds(0);
			
			
		}
	}
}
