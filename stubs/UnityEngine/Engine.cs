// Stand-in for the Unity engine: the player loop. The host program tells it how to build and name
// each level, loads one, and runs frames with Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public static class Engine {

	public static Func<int,string> LevelName;
	public static Action<int> BuildLevel;
	public static readonly List<GameObject> Objects=new List<GameObject>();

	internal class Routine {
		public MonoBehaviour owner;
		public IEnumerator body;
		public int frame;
		public float until;
	}

	internal static readonly List<GameObject> destroyed=new List<GameObject>();
	internal static readonly List<Routine> routines=new List<Routine>();
	internal static AsyncOperation loading;
	static HashSet<(Collider,Collider)> touching=new HashSet<(Collider,Collider)>();
	static int frame;

	public static void LoadLevel(int level)
	{
		foreach(GameObject go in Objects.ToList())
			go.SetActive(false);
		Objects.Clear();
		routines.Clear();
		touching.Clear();
		loading=null;
		Application.loadedLevel=level;
		Application.loadedLevelName=LevelName(level);
		BuildLevel(level);
	}

	public static void Step(float seconds)
	{
		frame++;
		Time.deltaTime=seconds*Time.timeScale;
		Time.time+=Time.deltaTime;
		foreach(MonoBehaviour mb in Behaviours().Where(mb=>!mb.started))
		{
			mb.started=true;
			Send(mb,"Start");
		}
		Triggers();
		foreach(MonoBehaviour mb in Behaviours().Where(mb=>mb.started))
			Send(mb,"Update");
		foreach(Routine r in routines.ToList())
		{
			if(r.frame<frame && r.until<=Time.time)
				Resume(r);
		}
		foreach(MonoBehaviour mb in Behaviours().Where(mb=>mb.started && mb.GetComponent<Animator>() is Animator anim && anim.enabled))
			Send(mb,"OnAnimatorIK");
		foreach(GameObject go in destroyed)
		{
			Objects.Remove(go);
			routines.RemoveAll(r=>r.owner.gameObject==go);
		}
		destroyed.Clear();
		// Loading here advances by the step's seconds, so it finishes one second after
		// LoadLevelAsync, unlike Unity, where progress follows the actual load.
		if(loading!=null && (loading.progress=Math.Min(1,loading.progress+seconds))>=1)
		{
			loading.isDone=true;
			LoadLevel(loading.level);
		}
	}

	static IEnumerable<MonoBehaviour> Behaviours()
	{
		return Objects.ToList().Where(o=>o.activeSelf).SelectMany(o=>o.components.OfType<MonoBehaviour>().ToList()).Where(mb=>mb.enabled);
	}

	static void Triggers()
	{
		List<Collider> colliders=Objects.Where(o=>o.activeSelf).SelectMany(o=>o.components.OfType<Collider>()).ToList();
		HashSet<(Collider,Collider)> now=new HashSet<(Collider,Collider)>();
		for(int i=0;i<colliders.Count;i++)
		{
			for(int j=i+1;j<colliders.Count;j++)
			{
				Collider a=colliders[i],b=colliders[j];
				// Every newly overlapping pair of boxes sends OnTriggerEnter to both objects'
				// scripts, without the isTrigger flag and Rigidbody that Unity requires.
				// OnTriggerStay and OnTriggerExit are never sent.
				if(a.Overlaps(b) && now.Add((a,b)) && !touching.Contains((a,b)))
				{
					Enter(a,b);
					Enter(b,a);
				}
			}
		}
		touching=now;
	}

	static void Enter(Collider self,Collider other)
	{
		foreach(MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
			Send(mb,"OnTriggerEnter",other);
	}

	internal static object Send(MonoBehaviour target,string methodName,params object[] args)
	{
		MethodInfo method=target.GetType().GetMethod(methodName,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
		try
		{
			return method?.Invoke(target,args.Take(method.GetParameters().Length).ToArray());
		}
		catch(TargetInvocationException e)
		{
			Report(e.InnerException);
			return null;
		}
	}

	internal static void Resume(Routine r)
	{
		try
		{
			if(r.body.MoveNext())
			{
				r.frame=frame;
				r.until=r.body.Current is WaitForSeconds wait ? Time.time+wait.seconds : 0;
				return;
			}
		}
		catch(Exception e)
		{
			Report(e);
		}
		routines.Remove(r);
	}

	static void Report(Exception e)
	{
		Console.WriteLine(e.GetType().Name+": "+e.Message);
	}
}
}
