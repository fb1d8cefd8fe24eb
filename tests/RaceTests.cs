/*
 * Drives the race through Race.Command, as console input would, and asserts on objects,
 * components, Time and PlayerPrefs. Fresh clears preferences and the time scale, applies set
 * commands, and only then loads the level, so the scripts see those values when they wake. Every
 * test shares the static Engine, Time and PlayerPrefs, which is why the assembly disables parallel
 * runs. Time.time is never reset, so the tests compare only state and differences, never absolute
 * times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization=true)]

public class RaceTests {

	static GameObject Player { get { return Race.Horses[0]; } }
	static PlayerControler Controler { get { return Player.GetComponent<PlayerControler>(); } }
	static float Arrows { get { return Controler.BoostArrows.rectTransform.anchoredPosition.y; } }

	/// <summary>
	/// Commands run before Race.Start, so values from set are already saved when the new level's
	/// scripts start.
	/// </summary>
	static void Fresh(int level,params string[] commands)
	{
		PlayerPrefs.DeleteAll();
		Time.timeScale=1;
		Run(commands);
		Race.Start(level);
	}

	static string Run(params string[] commands)
	{
		// Concatenates the replies, so an empty result means no command returned an error or a
		// refusal.
		return string.Concat(commands.Select(Race.Command));
	}

	static void PlayRace()
	{
		// Four seconds bring the player into the start trigger so StartBtn is shown (start is
		// refused until then); 22 more seconds cover the race to the finish.
		Run("wait 4","start","wait 22");
	}

	static GameObject Find(string name)
	{
		// Returns the earliest registered object with the name and throws when there is none.
		return Engine.Objects.First(o=>o.name==name);
	}

	static string Text(string name)
	{
		return Find(name).GetComponent<Text>().text;
	}

	static string[] Rows(string name)
	{
		return Enumerable.Range(1,4).Select(i=>Text(name+i)).ToArray();
	}

	static void AssertRivalsPenalised()
	{
		// Each time text m:s:cc becomes seconds: "1:05:30" gives 60 + 5 + 0.30 = 65.3.
		double[] times=Rows("Time").Select(t=>t.Split(':').Select(double.Parse).ToArray()).Select(t=>t[0]*60+t[1]+t[2]/100).ToArray();
		for(int k=1;k<4;k++)
			Assert.InRange(times[k]-times[0],k+0.45,k+0.6);
	}

	[Fact]
	public void PlayerWalksIntoTheGateAndStartGallopsHalfASecondLater()
	{
		Fresh(4);
		// By 2 s the player has passed z=-5.5 into StartTrigger. The trigger is already absent
		// from Engine.Objects, which only a Destroy handled at the end of a Step achieves.
		Run("wait 2");
		Assert.True(Race.StartBtn.activeSelf && Race.Flyover.activeSelf);
		Assert.False(Race.Playercam.activeSelf);
		Assert.DoesNotContain(Engine.Objects,o=>o.name=="StartTrigger");
		Assert.False(Player.GetComponent<Animator>().GetBool("Stop"));
		Run("wait 2");
		Assert.True(Player.GetComponent<Animator>().GetBool("Stop"));
		// wait 0.4 is 12 frames and wait 0.2 is 6 more, so Gallop and the gate animator switch on
		// between 0.4 and 0.6 s after start.
		Run("start","wait 0.4");
		Assert.True(Find("SpeedBar").activeSelf && Race.BoostBtn.activeSelf);
		Assert.False(Race.StartBtn.activeSelf || Race.Flyover.activeSelf || Race.OkPanel.activeSelf);
		Assert.Equal("bell",Find("StartSound").GetComponent<AudioSource>().played.name);
		Assert.False(Player.GetComponent<Animator>().GetBool("Gallop") || Race.Gate.GetComponent<Animator>().enabled);
		Run("wait 0.2");
		Assert.True(Player.GetComponent<Animator>().GetBool("Gallop") && Race.Gate.GetComponent<Animator>().enabled);
	}

	[Fact]
	public void PlayerSpeedFallsByItsAccBandAtEachStaminaTickWithinItsBounds()
	{
		// SpeedValue 100 gives MaxSpeed 0.9. The listed speeds drop 5% a tick (0.5, 0.475,
		// 0.45125), 0.9 s apart, and the bar's fill is speed/0.9, e.g. 0.475/0.9 ≈ 0.528.
		Fresh(4,"set SpeedValue 100","set AccValue 170","set StaminaValue 100");
		Run("wait 4","start","wait 1");
		Assert.Equal(0.9f,Controler.MaxSpeed,4);
		foreach(float speed in new[]{0.5f,0.475f,0.45125f})
		{
			Assert.Equal(speed,Player.GetComponent<Animator>().speed,4);
			Assert.Equal(speed/0.9f,Controler.speedBar.fillAmount,4);
			Run("wait 0.9");
		}
		// Nine more seconds of decay bring speed to Build's MinSpeed floor of 0.3.
		Run("wait 9");
		Assert.Equal(0.3f,Player.GetComponent<Animator>().speed,4);
	}

	[Fact]
	public void BoostArrowsRiseUntilTheSecondTapGradesThem()
	{
		Fresh(4);
		Run("wait 4","start","wait 1","boost","wait 1.5");
		// The arrows read 150 after 1.5 s, and a second tap at that height grades EARLY.
		Assert.Equal(150,Arrows,1);
		Run("boost");
		Assert.True(Find("Grade").activeSelf);
		Assert.Equal("EARLY",Text("Grade"));
		// Once graded the arrows return to 0; the grade text lasts over 0.9 s but is gone by 1.1
		// s.
		Run("wait 0.9");
		Assert.Equal(0,Arrows);
		Assert.True(Find("Grade").activeSelf);
		Run("wait 0.2");
		Assert.False(Find("Grade").activeSelf);
	}

	[Fact]
	public void TutorialPausesUntilOkAndHoldsTheArrowsInThePerfectBandUntilAgain()
	{
		Fresh(3);
		Run("wait 4","start","wait 1");
		float z=Player.transform.position.z;
		Run("wait 1");
		// With timeScale 0, both deltaTime and Frame's root-motion step are zero, so the player's
		// z must not change.
		Assert.Equal(0,Time.timeScale);
		Assert.Equal(z,Player.transform.position.z);
		Run("ok","boost","wait 3");
		Assert.True(Race.Hint.activeSelf);
		// While Hint waits for the again tap, the arrows are held between 210.01 and 220.
		Assert.InRange(Arrows,210.01f,220);
		Run("again","wait 0.5");
		Assert.Equal(1,Time.timeScale);
		Assert.False(Race.Hint.activeSelf);
		Assert.True(Arrows>250);
	}

	[Fact]
	public void RivalsGallopInTheirLanesAtThePlayersMaxSpeedLessADeficit()
	{
		// SpeedValue 50 gives MaxSpeed 0.7. Each rival's speed must equal 0.7 less one listed
		// deficit, e.g. 0.7 - 0.10 = 0.6.
		Fresh(4,"set SpeedValue 50");
		Run("wait 4","start","wait 1");
		for(int i=1;i<4;i++)
		{
			Animator anim=Race.Horses[i].GetComponent<Animator>();
			Assert.True(anim.GetBool("Gallop"));
			Assert.Contains(new[]{0.08f,0.10f,0.12f,0.14f},d=>Math.Abs(0.7f-d-anim.speed)<1e-4);
		}
		Run("wait 20");
		for(int i=1;i<4;i++)
		{
			// After 20 s each rival is still on its lane's x = 2i-3 and its RiderInfo has recorded
			// a trigger.
			Assert.Equal(2*i-3,Race.Horses[i].transform.position.x,3);
			Assert.True(Race.Horses[i].GetComponent<RiderInfo>().triggered);
		}
	}

	[Fact]
	public void FinishRanksTheRidersAndPaysTheFirstWin()
	{
		Fresh(6);
		GameManager.LevelCleared=false;
		PlayRace();
		Assert.True(GameManager.LevelCleared);
		Assert.True(Player.GetComponent<Animator>().GetBool("EndRace"));
		// The player row shows 你, the default name that PlayerNameDefaultsAndTakesTheTypedName
		// checks.
		Assert.Equal(new[]{"你","Arrow","Blaze","Comet"},Rows("Name"));
		Assert.Equal(new[]{"1","2","3","4"},Rows("Place"));
		AssertRivalsPenalised();
		Assert.Equal("你赢了",Text("WinOrLose"));
		Assert.Equal("90000",Text("Reward"));
		// A first win from empty prefs leaves Cash 90000, the same value the Reward text shows.
		foreach((string key,int value) in new[]{("Cash",90000),("TotalWins",1),("MissionSelected",1),("levelscleared",4),("AchievementNo",1),("Continue",1)})
			Assert.Equal(value,PlayerPrefs.GetInt(key));
		for(int i=0;i<4;i++)
			Assert.Equal(Race.Horses[i].transform.position.z-10,Find("Dot"+(i+1)).GetComponent<Image>().rectTransform.anchoredPosition.x,3);
	}

	[Fact]
	public void PlayShowsTheLoadingProgressThenBuildsTheLevel()
	{
		Fresh(3);
		// Level 5 is Scene5-2 = Scene3. The load advances 1/30 per frame, so Scene1 is still
		// loaded at 0.8 s and Scene3 is built by 1.1 s.
		Run("play 5","wait 0.5");
		Assert.Equal("46%",Text("Loading"));
		Run("wait 0.3");
		Assert.Equal("76%",Text("Loading"));
		Assert.Equal("Scene1",Application.loadedLevelName);
		Run("wait 0.3");
		Assert.Equal("Scene3",Application.loadedLevelName);
		// The rebuilt player has moved under half a unit from its start at z=-8 in the few frames
		// since Build.
		Assert.InRange(Player.transform.position.z,-8,-7.5f);
	}

	[Fact]
	public void FlyoverCameraMovesOneUnitASecondAndLoopsItsWaypoints()
	{
		// The camera must move 1 unit in 1 s. Each side of the flyover square is 4 units, so the
		// 25 s of 0.1 s samples span about six sides. Waypoints within 1 unit are logged, repeats
		// are skipped, and the order 0,1,2,3,0 shows the loop wraps.
		Fresh(4);
		Run("wait 2");
		Vector3 before=Race.Flyover.transform.position;
		Run("wait 1");
		Assert.Equal(1,Vector3.Distance(before,Race.Flyover.transform.position),3);
		Transform path=Race.Flyover.GetComponent<RotateCamera>().Waypoints.transform;
		List<int> reached=new List<int>{-1};
		for(int n=0;n<250;n++)
		{
			Run("wait 0.1");
			for(int k=0;k<4;k++)
			{
				if(Vector3.Distance(Race.Flyover.transform.position,path.GetChild(k).position)<1 && reached.Last()!=k)
					reached.Add(k);
			}
		}
		Assert.Equal(new[]{-1,0,1,2,3,0},reached.Take(6));
	}

	[Fact]
	public void RiderIKGoalsFollowTheTargetsOnTheHorse()
	{
		// Each IK goal must equal its target's world position at weight 1, and the left foot's z
		// must grow by 2 over one second as the player walks.
		Fresh(4);
		IKHandler ik=Player.GetComponent<IKHandler>();
		Animator anim=Player.GetComponent<Animator>();
		Run("wait 1");
		float z=anim.GetIKPosition(AvatarIKGoal.LeftFoot).z;
		Run("wait 1");
		Transform[] targets={ik.leftIKTarget,ik.rightIKTarget,ik.leftHandTarget,ik.rightHandTarget};
		for(int i=0;i<4;i++)
		{
			Assert.Equal(targets[i].position,anim.GetIKPosition((AvatarIKGoal)i));
			Assert.Equal(1,anim.GetIKPositionWeight((AvatarIKGoal)i));
		}
		Assert.Equal(z+2,anim.GetIKPosition(AvatarIKGoal.LeftFoot).z,3);
	}

	[Fact]
	public void CashLabelShowsTheSavedCashAndTheReward()
	{
		// Cash saved as 500 shows unchanged, then becomes 500 + 90000 = 90500 after a won first
		// race.
		Fresh(4,"set Cash 500");
		Run("wait 0.1");
		Assert.Equal("500",Text("Cash"));
		PlayRace();
		Assert.Equal("90500",Text("Cash"));
	}

	[Fact]
	public void SoundEffectsPlayTheChosenClipAndRefuseOthers()
	{
		// Index 3 lies past the three clips, and the refused call leaves played null.
		Fresh(4);
		Assert.StartsWith("IndexOutOfRangeException",Run("sound 3"));
		Assert.Null(Race.Sounds.GetComponent<AudioSource>().played);
		Run("sound 1");
		Assert.Equal("cheer",Race.Sounds.GetComponent<AudioSource>().played.name);
	}

	[Fact]
	public void PlayerNameDefaultsAndTakesTheTypedName()
	{
		// With no saved name, PlayerName defaults to 你 on both the prefs and the label.
		Fresh(4);
		Run("wait 0.1");
		Assert.Equal("你",PlayerPrefs.GetString("PlayerName"));
		Assert.Equal("你",Text("NameLabel"));
		Run("name Bob");
		Assert.Equal("Bob",PlayerPrefs.GetString("PlayerName"));
		Assert.Equal("Bob",Text("NameLabel"));
	}

	[Fact]
	public void AccValueBandsPickTheDecayFactor()
	{
		// Each 0.5 s wait must change the speed by its factor: 160 and 251 leave it unchanged, and
		// 180 to 250 give 0.95 to 0.99.
		Fresh(4);
		Run("wait 4","start","wait 1.3");
		foreach((int acc,float factor) in new[]{(160,1f),(180,0.95f),(190,0.96f),(200,0.97f),(230,0.98f),(250,0.99f),(251,1f)})
		{
			float before=Player.GetComponent<Animator>().speed;
			Run("set AccValue "+acc,"wait 0.5");
			Assert.Equal(factor,Player.GetComponent<Animator>().speed/before,4);
		}
	}

	[Fact]
	public void BoostGradesSetTheSpeedShowTheirTextAndPlayTheirAnimation()
	{
		// Speeds carry over between rounds: two GOOD taps take 0.5 to 1 and then 1.5, PERFECT
		// takes it to 2.5, and EARLY, LATE and the last GOOD leave it unchanged.
		Fresh(4,"set SpeedValue 500");
		Run("wait 4","start","wait 1");
		foreach((string wait,string text,string clip,float speed) in new[]{("1","EARLY","Early",0.5f),("2.6","LATE","LateAnimation",0.5f),("2.3","GOOD","Good",1f),("2.05","GOOD","Good",1.5f),("2.15","PERFECT","Perfect",2.5f),("2.3","GOOD","Good",2.5f)})
		{
			Run("boost","wait "+wait,"boost","wait 0.1");
			Assert.Equal(text,Text("Grade"));
			Assert.Equal(clip,Race.BoostBtn.GetComponent<Animation>().played);
			Assert.Equal(speed,Player.GetComponent<Animator>().speed,4);
			Run("wait 1");
		}
	}

	[Fact]
	public void PlacesAfterFirstPayByTheMissionAndShowTheLoss()
	{
		// Rivals ahead of the wanted place start at 0.6 and the rest at 0.3; for place 3, rivals 1
		// and 2 are fast. Mission 2 pays 10000, 6000 and 2000 for places 2 to 4.
		foreach(int place in new[]{2,3,4})
		{
			Fresh(4,"set MissionSelected 2");
			Run("wait 0.1");
			for(int i=1;i<4;i++)
				Race.Horses[i].GetComponent<OpponentControler>().startSpeed=i<place ? 0.6f : 0.3f;
			PlayRace();
			Assert.Equal("你",Text("Name"+place));
			Assert.Equal(new[]{10000,6000,2000}[place-2],PlayerPrefs.GetInt("Cash"));
			Assert.Equal("你输了!",Text("WinOrLose"));
			Assert.Equal(0,PlayerPrefs.GetInt("Continue"));
		}
	}

	[Fact]
	public void SecondRacePenalisesItsRivalsAfreshAndPaysTheMissionWin()
	{
		// play 4 rebuilds the level after one second of loading. The second race must penalise the
		// rivals again and pay 8000 as the mission win.
		Fresh(4);
		PlayRace();
		Run("play 4","wait 1.1");
		PlayRace();
		AssertRivalsPenalised();
		Assert.Equal("8000",Text("Reward"));
	}
}
