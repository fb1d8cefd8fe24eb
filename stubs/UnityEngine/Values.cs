// Stand-in for the Unity engine: value types, time, saved preferences, levels and the log.
using System;
using System.Collections.Generic;
using Numerics=System.Numerics;

namespace UnityEngine {

public struct Vector3 {

	public float x,y,z;

	public static readonly Vector3 zero=new Vector3();

	public Vector3(float x,float y,float z)
	{
		this.x=x;
		this.y=y;
		this.z=z;
	}

	public static Vector3 operator+(Vector3 a,Vector3 b) { return new Vector3(a.x+b.x,a.y+b.y,a.z+b.z); }
	public static Vector3 operator-(Vector3 a,Vector3 b) { return new Vector3(a.x-b.x,a.y-b.y,a.z-b.z); }
	public static Vector3 operator*(Vector3 a,float d) { return new Vector3(a.x*d,a.y*d,a.z*d); }

	public static float Distance(Vector3 a,Vector3 b)
	{
		Vector3 d=a-b;
		return (float)Math.Sqrt(d.x*d.x+d.y*d.y+d.z*d.z);
	}

	public static Vector3 MoveTowards(Vector3 current,Vector3 target,float maxDistanceDelta)
	{
		float distance=Distance(current,target);
		return distance<=maxDistanceDelta ? target : current+(target-current)*(maxDistanceDelta/distance);
	}
}

public struct Vector2 {

	public float x,y;

	public Vector2(float x,float y)
	{
		this.x=x;
		this.y=y;
	}

	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x,v.y); }
}

public struct Quaternion {

	Numerics.Quaternion q;

	public static readonly Quaternion identity=new Quaternion{q=Numerics.Quaternion.Identity};

	public static Quaternion LookRotation(Vector3 forward)
	{
		float length=Vector3.Distance(forward,Vector3.zero);
		if(length==0)
			return identity;
		return new Quaternion{q=Numerics.Quaternion.CreateFromYawPitchRoll((float)Math.Atan2(forward.x,forward.z),-(float)Math.Asin(forward.y/length),0)};
	}

	public static Quaternion Slerp(Quaternion a,Quaternion b,float t)
	{
		return new Quaternion{q=Numerics.Quaternion.Slerp(a.q,b.q,Mathf.Clamp(t,0,1))};
	}

	public static Vector3 operator*(Quaternion rotation,Vector3 point)
	{
		Numerics.Vector3 v=Numerics.Vector3.Transform(new Numerics.Vector3(point.x,point.y,point.z),rotation.q);
		return new Vector3(v.X,v.Y,v.Z);
	}
}

public struct Color {

	public float r,g,b,a;

	public Color(float r,float g,float b,float a)
	{
		this.r=r;
		this.g=g;
		this.b=b;
		this.a=a;
	}

	public static Color green { get { return new Color(0,1,0,1); } }
	public static Color red { get { return new Color(1,0,0,1); } }
	public static Color yellow { get { return new Color(1,0.92f,0.016f,1); } }
}

public static class Mathf {

	public static float Floor(float f) { return (float)Math.Floor(f); }
	public static float Clamp(float value,float min,float max) { return value<min ? min : value>max ? max : value; }
	public static float Lerp(float a,float b,float t) { return a+(b-a)*Clamp(t,0,1); }
}

public static class Random {

	static readonly System.Random random=new System.Random();

	public static int Range(int min,int max) { return random.Next(min,max); }
}

public static class Debug {

	public static void Log(object message) { Console.WriteLine(message); }
}

public static class Time {

	public static float time,deltaTime,timeScale=1;
}

public static class PlayerPrefs {

	/// <summary>
	/// Preferences live only in this dictionary for the life of the process, unlike Unity, which
	/// saves them to disk between runs.
	/// </summary>
	static readonly Dictionary<string,object> prefs=new Dictionary<string,object>();

	static T Get<T>(string key,T none) { return prefs.TryGetValue(key,out object value) && value is T t ? t : none; }

	public static int GetInt(string key) { return Get(key,0); }
	public static float GetFloat(string key) { return Get(key,0f); }
	public static string GetString(string key) { return Get(key,""); }
	public static void SetInt(string key,int value) { prefs[key]=value; }
	public static void SetFloat(string key,float value) { prefs[key]=value; }
	public static void SetString(string key,string value) { prefs[key]=value; }
	public static void DeleteAll() { prefs.Clear(); }
}

public class AsyncOperation {

	public float progress;
	public bool isDone;
	internal int level;
}

public static class Application {

	public static int loadedLevel;
	public static string loadedLevelName;

	public static AsyncOperation LoadLevelAsync(int index)
	{
		return Engine.loading=new AsyncOperation{level=index};
	}
}
}
