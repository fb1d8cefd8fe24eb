/*
 * Runs the race as a console loop: Start tells Engine how to name levels and hands it Build, which
 * creates every object and wires the scripts' fields, and each input line then goes through
 * Command. The wait command advances time in frames of 1/30 s through Frame. Frame first moves
 * root-motion horses along their forward axis, then lets Engine.Step deliver Start, triggers,
 * Update, coroutines and IK. Tap commands run only while their button object is active, and Screen
 * prints a text snapshot after every command. The static fields keep the built objects for
 * Command, Screen and the tests, and Build refills them on every level load, including loads
 * finished inside Step.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Does what Unity and the scene files would do: builds the race scene, runs its frames and hands
// the player's taps to the scripts.
public static class Race {

	/// <summary>
	/// Assigned only by Build, so they are null until Start has run, and they are replaced whenever
	/// a level is rebuilt.
	/// </summary>
	public static GameObject StartBtn,OkPanel,BoostBtn,Hint,Playercam,Flyover,Gate,NameField;
	/// <summary>
	/// Index 0 is the player; indices 1 to 3 are the rivals, each with its own lane.
	/// </summary>
	public static GameObject[] Horses;
	public static SoundEffects Sounds;
	public static gamplaymanager Manager;
	/// <summary>
	/// The Animator flags Screen prints for each horse when they are true; ClipSpeed checks the
	/// same three names.
	/// </summary>
	static readonly string[] Bools={"Stop","Gallop","EndRace"};

	static void Main(string[] args)
	{
		// The level defaults to 3, which Engine names Scene1; 3 is also the only level where Build
		// adds OkPanel to what the start button shows.
		Start(args.Length>0 ? int.Parse(args[0]) : 3);
		Console.WriteLine(Screen());
		// Ends when ReadLine returns null at end of input; a non-empty reply prints before the
		// fresh snapshot.
		for(string line;(line=Console.ReadLine())!=null;)
		{
			string said=Command(line);
			if(said!="")
				Console.WriteLine(said);
			Console.WriteLine(Screen());
		}
	}

	public static void Start(int level)
	{
		// Level n is shown as Scene(n-2), so level 5 gives Scene3; Build itself only looks at the
		// number.
		Engine.LevelName=n=>"Scene"+(n-2);
		Engine.BuildLevel=Build;
		// Engine.LoadLevel deactivates and drops the previous scene's objects before calling
		// Build, so calling Start again replaces the scene.
		Engine.LoadLevel(level);
	}

	/// <summary>
	/// The GameObject constructor registers the object with Engine.Objects. An object created
	/// inactive gives components added to it later no Awake or OnEnable until it is activated.
	/// </summary>
	static GameObject Make(string name,float x,float y,float z,string tag="Untagged",bool active=true)
	{
		GameObject go=new GameObject(name){tag=tag};
		go.transform.position=new Vector3(x,y,z);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Each UI element gets its own object, so Screen and the tests can find it by the object's
	/// name.
	/// </summary>
	static T Ui<T>(string name,bool active=true) where T : Component, new()
	{
		return Make(name,0,0,0,"Untagged",active).AddComponent<T>();
	}

	static T[] Rows<T>(string name) where T : Component, new()
	{
		// Makes name1 to name4, one per result row.
		return Enumerable.Range(1,4).Select(i=>Ui<T>(name+i)).ToArray();
	}

	static void Box(GameObject go,float x,float y,float z)
	{
		// The box is centred on the object. Overlap needs each axis distance below half the summed
		// sizes: the horse (1,2,2) and StartTrigger (2,2,1) reach 1.5 in z, so they touch once the
		// player's z passes -4-1.5 = -5.5.
		go.AddComponent<Collider>().size=new Vector3(x,y,z);
	}

	/// <summary>
	/// The points become children of a parent at the origin, so their world positions equal the
	/// given points and GetChild(k) returns them in the given order.
	/// </summary>
	static GameObject Path(string name,params Vector3[] points)
	{
		GameObject path=Make(name,0,0,0);
		foreach(Vector3 p in points)
			Make(name+"Point",p.x,p.y,p.z).transform.SetParent(path.transform);
		return path;
	}

	static GameObject Lane(float x)
	{
		// Twelve points at z = 20, 40, …, 240 on the given x, so every lane runs past Finish at
		// z=200 and End at z=210.
		return Path("Lane",Enumerable.Range(1,12).Select(i=>new Vector3(x,0,20*i)).ToArray());
	}

	static void Build(int level)
	{
		Horses=new GameObject[4];
		// Index 0 is empty, so the player's RiderInfo gets an empty name here; the other names
		// line up with the Horses indices.
		string[] names={"","Arrow","Blaze","Comet"};
		for(int i=0;i<4;i++)
		{
			// Horse i stands at x = 2i-3, that is -3, -1, 1 and 3. The player starts at z=-8,
			// behind the rivals at z=0.
			GameObject horse=Horses[i]=Make(i==0 ? "Player" : names[i],2*i-3,0,i==0 ? -8 : 0,i==0 ? "Player" : "Opponent");
			// Frame moves only objects whose animator has applyRootMotion set, and Build sets it
			// only for the rivals.
			horse.AddComponent<Animator>().applyRootMotion=i>0;
			Box(horse,1,2,2);
			if(i>0)
				horse.AddComponent<OpponentControler>().Waypoints=Lane(2*i-3);
			horse.AddComponent<RiderInfo>().MyName=names[i];
			horse.AddComponent<OnTriggerCage>();
		}
		GameObject player=Horses[0];

		// Starts hidden, so the boost command is refused until the start button's activations show
		// it.
		BoostBtn=Make("BoostBtn",0,0,0,"Untagged",false);
		BoostBtn.AddComponent<Animation>();
		GameObject grade=Make("Grade",0,0,0,"Untagged",false);
		grade.AddComponent<Text>();
		grade.AddComponent<TextDeactivate>();
		Hint=Make("Hint",0,0,0,"Untagged",false);
		PlayerControler pc=player.AddComponent<PlayerControler>();
		pc.Waypoints=Lane(-3);
		pc.MinSpeed=0.3f;
		pc.startSpeed=0.5f;
		pc.speedBar=Ui<Image>("SpeedBar",false);
		pc.BoostArrows=Ui<Image>("Arrows");
		pc.BoostBar=BoostBtn;
		pc.Textshow=grade;
		pc.Hint=Hint;

		IKHandler ik=player.AddComponent<IKHandler>();
		Transform[] targets=new Transform[4];
		for(int i=0;i<4;i++)
		{
			// Goal i is named after AvatarIKGoal i. Even (left) goals sit at x=-3.3 and odd
			// (right) goals at x=-2.7; feet are at y=0, hands at y=1.5, all at the player's z=-8.
			// LeftHand (i=2), for example, sits at (-3.3,1.5,-8).
			targets[i]=Make(((AvatarIKGoal)i).ToString(),i%2==0 ? -3.3f : -2.7f,i<2 ? 0 : 1.5f,-8).transform;
			// SetParent keeps the world position, so LeftHand keeps the offset (-0.3,1.5,0) from
			// the player and moves with it.
			targets[i].SetParent(player.transform);
		}
		ik.leftIKTarget=targets[0];
		ik.rightIKTarget=targets[1];
		ik.leftHandTarget=targets[2];
		ik.rightHandTarget=targets[3];
		ik.ikWeight=1;

		Gate=Make("Gate",0,0,0,"Cage");
		Box(Gate,8,2,1);
		// Starts disabled; Screen prints GateAnimator only once something enables it.
		Gate.AddComponent<Animator>().enabled=false;
		Gate.AddComponent<Play_Animation>();

		// Parented to the player, 6 units behind and 3 above, so it follows the horse.
		Playercam=Make("Playercam",-3,3,-14);
		Playercam.transform.SetParent(player.transform);
		Flyover=Make("Flyover",0,5,-6,"Untagged",false);
		RotateCamera fly=Flyover.AddComponent<RotateCamera>();
		// A square of side 4 at height 5 around the gate; the flyover camera looks at
		// Gate.transform.
		fly.Waypoints=Path("Flyaround",new Vector3(-2,5,-2),new Vector3(2,5,-2),new Vector3(2,5,2),new Vector3(-2,5,2));
		fly.LookTarget=Gate.transform;

		OkPanel=Make("OkPanel",0,0,0,"Untagged",false);
		AudioSource bell=Make("StartSound",0,0,0).AddComponent<AudioSource>();
		bell.clip=new AudioClip{name="bell"};
		StartBtn=Make("StartBtn",0,0,0,"Untagged",false);
		StartRace_Event start=StartBtn.AddComponent<StartRace_Event>();
		// This level check is the only difference Build makes between levels.
		start.ActivateObjects=level==3 ? new[]{pc.speedBar.gameObject,BoostBtn,OkPanel} : new[]{pc.speedBar.gameObject,BoostBtn};
		start.DeactivateObjects=new[]{StartBtn,Flyover};
		start.StartRaceSound=bell;
		start.Player=pc;

		// Sits at z=-4 in the player's lane (x=-3), so only the player's box can reach it.
		GameObject startTrigger=Make("StartTrigger",-3,0,-4);
		Box(startTrigger,2,2,1);
		OnTriggerPlayer onStart=startTrigger.AddComponent<OnTriggerPlayer>();
		onStart.Playercam=Playercam;
		onStart.otherCam=Flyover;
		onStart.StartBtn=StartBtn;

		// The finish line is at z=200 and End is at z=210, both 8 wide to span all four lanes.
		GameObject finish=Make("Finish",0,0,200,"Finish");
		Box(finish,8,2,1);
		PositionManager results=finish.AddComponent<PositionManager>();
		results.Names=Rows<Text>("Name");
		results.positions=Rows<Text>("Place");
		results.TimeText=Rows<Text>("Time");
		results.Images=Rows<Image>("Row");
		// One slot per horse, in the same order as Horses.
		results.dist=new float[4];
		results.Horses=Horses.Select(h=>h.transform).ToArray();
		results.Dots=Rows<Image>("Dot");
		results.loseOrWinText=Ui<Text>("WinOrLose");
		results.loosOrWInImage=Ui<Image>("WinOrLoseImage");
		results.levelRewardText=Ui<Text>("Reward");
		results.levelRewardText2=Ui<Text>("WinReward");
		Box(Make("End",0,0,210,"End"),8,2,1);

		Ui<Text>("Cash").gameObject.AddComponent<SetCashText>();
		GameObject sounds=Make("Sounds",0,0,0);
		sounds.AddComponent<AudioSource>();
		Sounds=sounds.AddComponent<SoundEffects>();
		// Clip indices are 0 click, 1 cheer and 2 whoosh, so sound 3 is outside the array.
		Sounds.clips=new[]{"click","cheer","whoosh"}.Select(n=>new AudioClip{name=n}).ToArray();
		NameField=Make("NameField",0,0,0);
		NameField.AddComponent<InputField>();
		// The field and the label below share the PlayerName key, so a name saved through the
		// field shows up on the label.
		NameField.AddComponent<UpdateInputField>().PlayerPrefName="PlayerName";
		Ui<Text>("NameLabel").gameObject.AddComponent<UpdateMyText>().MyPrefName="PlayerName";
		Text loading=Ui<Text>("Loading");
		loading.gameObject.AddComponent<Image>();
		loading.gameObject.AddComponent<LoadingPercentage2>()._MyText=loading;
		Manager=Make("LevelButton",0,0,0).AddComponent<gamplaymanager>();
	}

	/// <summary>
	/// The line is trimmed and split on single spaces, so doubled inner spaces give empty words.
	/// Any exception thrown directly by parsing, a missing word or a script call is returned as
	/// "Type: message" instead of ending the loop.
	/// </summary>
	public static string Command(string line)
	{
		string[] words=line.Trim().Split(' ');
		try
		{
			switch(words[0])
			{
			case "wait":
				// Time passes in fixed frames of 1/30 s: wait 2.5 runs Round(75) = 75 frames, wait
				// 0.3 runs 9, and wait 0.01 rounds to 0 frames.
				for(int i=(int)Math.Round(float.Parse(words[1])*30);i>0;i--)
					Frame();
				return "";
			case "start":
				return Press(StartBtn,()=>StartBtn.GetComponent<StartRace_Event>().StartRace());
			case "ok":
				// The tap is guarded by OkPanel being shown, but it calls Ok on the start button's
				// script.
				return Press(OkPanel,()=>StartBtn.GetComponent<StartRace_Event>().Ok());
			case "boost":
				return Press(BoostBtn,()=>Horses[0].GetComponent<PlayerControler>().Boost());
			case "again":
				return Press(Hint,()=>Horses[0].GetComponent<PlayerControler>().ClickBoostAgain());
			case "sound":
				// Called directly, so an index outside clips comes back as an
				// IndexOutOfRangeException reply.
				Sounds.PlayClip(int.Parse(words[1]));
				return "";
			case "name":
				// Everything after the word name is kept, inner spaces included: "name  Ann Lee"
				// saves "Ann Lee".
				NameField.GetComponent<InputField>().text=line.Trim().Substring(4).Trim();
				NameField.GetComponent<UpdateInputField>().FinalName();
				return "";
			case "play":
				// Only starts an async load; the new level is built later, during the Step calls
				// made by wait.
				Manager.LoadLevel(int.Parse(words[1]));
				return "";
			case "set":
				// Keys ending in Value are stored as floats and all others as ints: set SpeedValue
				// 100 stores 100f, and set Cash 500 stores 500. No command stores strings.
				if(words[1].EndsWith("Value"))
					PlayerPrefs.SetFloat(words[1],float.Parse(words[2]));
				else
					PlayerPrefs.SetInt(words[1],int.Parse(words[2]));
				return "";
			}
		}
		catch(Exception e)
		{
			return e.GetType().Name+": "+e.Message;
		}
		// Reached for an unknown first word and for a blank line, whose only word is empty.
		return line.Trim()=="" ? "empty line: nothing done" : "unknown command: "+line;
	}

	static string Press(GameObject button,Action click)
	{
		// A hidden button refuses the tap and names itself; the click action is not run.
		if(!button.activeSelf)
			return button.name+" is not shown";
		click();
		return "";
	}

	static void Frame()
	{
		// Root motion is applied before Step, so this frame's Update already sees the new
		// position. A rival galloping at speed 0.6 moves 0.6*20/30 = 0.4 units a frame; with
		// timeScale 0 nothing moves.
		foreach(GameObject go in Engine.Objects)
		{
			Animator anim=go.GetComponent<Animator>();
			if(go.activeSelf && anim!=null && anim.enabled && anim.applyRootMotion)
				go.transform.position=go.transform.position+go.transform.forward*(anim.speed*ClipSpeed(anim)*Time.timeScale/30);
		}
		Engine.Step(1/30f);
	}

	static float ClipSpeed(Animator anim)
	{
		// EndRace overrides Gallop, which overrides Stop. With no flag set, a horse covers 2 units
		// a second times its animator speed.
		return anim.GetBool("EndRace") ? 0 : anim.GetBool("Gallop") ? 20 : anim.GetBool("Stop") ? 0 : 2;
	}

	/// <summary>
	/// Only reads state. Texts lists active objects with a non-empty Text, "on" lists which of six
	/// key objects are active, and "played" lists every AudioSource, then every Animation, that has
	/// played something.
	/// </summary>
	static string Screen()
	{
		PlayerControler pc=Horses[0].GetComponent<PlayerControler>();
		Animator anim=Horses[0].GetComponent<Animator>();
		// "0.##" keeps at most two decimals and drops trailing zeros: 0.5 prints 0.5, and 2.456
		// prints 2.46.
		string S(float f) { return f.ToString("0.##"); }
		string P(Vector3 v) { return "("+S(v.x)+","+S(v.y)+","+S(v.z)+")"; }
		return "t="+S(Time.time)+" "+Application.loadedLevelName
			+"\nhorses: "+string.Join(" | ",Horses.Select(h=>h.GetComponent<RiderInfo>().MyName+" z="+S(h.transform.position.z)
				+" speed="+S(h.GetComponent<Animator>().speed)+string.Concat(Bools.Where(h.GetComponent<Animator>().GetBool).Select(b=>" "+b))))
			+"\nspeed bar="+S(pc.speedBar.fillAmount)+" arrows="+S(pc.BoostArrows.rectTransform.anchoredPosition.y)
			+"\ntexts: "+string.Join(" ",Engine.Objects.Where(o=>o.activeSelf && !string.IsNullOrEmpty(o.GetComponent<Text>()?.text)).Select(o=>o.name+"="+o.GetComponent<Text>().text))
			+"\non: "+string.Join(" ",new[]{StartBtn,Hint,OkPanel,BoostBtn,Playercam,Flyover}.Where(o=>o.activeSelf).Select(o=>o.name))
			+(Gate.GetComponent<Animator>().enabled ? " GateAnimator" : "")
			+"\nflyover="+P(Flyover.transform.position)
			+"\nik: "+string.Join(" ",Enumerable.Range(0,4).Select(i=>(AvatarIKGoal)i).Select(g=>g+"="+P(anim.GetIKPosition(g))+"x"+S(anim.GetIKPositionWeight(g))))
			+"\ndots: "+string.Join(" ",Engine.Objects.Where(o=>o.name.StartsWith("Dot")).Select(o=>S(o.GetComponent<Image>().rectTransform.anchoredPosition.x)))
			+"\nplayed: "+string.Join(" ",Engine.Objects.Where(o=>o.GetComponent<AudioSource>()?.played!=null).Select(o=>o.name+"="+o.GetComponent<AudioSource>().played.name))
			+string.Concat(Engine.Objects.Where(o=>o.GetComponent<Animation>()?.played!=null).Select(o=>" "+o.name+"="+o.GetComponent<Animation>().played));
	}
}
