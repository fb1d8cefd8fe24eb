// Stand-in for the Unity engine: objects, components and the messages Unity sends to scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class Object {

	public string name;

	public static Object FindObjectOfType(Type type)
	{
		return Engine.Objects.Where(o=>o.activeSelf).SelectMany(o=>o.components).FirstOrDefault(type.IsInstanceOfType);
	}

	public static void Destroy(Object obj)
	{
		// Only GameObjects can be destroyed here: a component throws InvalidCastException, unlike
		// Unity, which removes just that component. The object is also disabled at once, and
		// dropped from Engine.Objects at the end of the Step.
		GameObject go=(GameObject)obj;
		go.SetActive(false);
		Engine.destroyed.Add(go);
	}
}

public class GameObject : Object {

	public string tag="Untagged";
	public readonly Transform transform;
	internal readonly List<Component> components=new List<Component>();

	public GameObject(string name)
	{
		this.name=name;
		transform=new Transform{gameObject=this};
		Engine.Objects.Add(this);
	}

	public bool activeSelf { get; private set; }=true;

	public void SetActive(bool value)
	{
		if(activeSelf==value)
			return;
		activeSelf=value;
		foreach(MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
		{
			if(value)
				mb.Activate();
			else if(mb.enabled)
				Engine.Send(mb,"OnDisable");
		}
	}

	public T AddComponent<T>() where T : Component, new()
	{
		T component=new T{gameObject=this};
		components.Add(component);
		if(activeSelf && component is MonoBehaviour mb)
			mb.Activate();
		return component;
	}

	public T GetComponent<T>()
	{
		return components.OfType<T>().FirstOrDefault();
	}
}

public class Component : Object {

	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }

	public T GetComponent<T>()
	{
		return gameObject.GetComponent<T>();
	}
}

public class Behaviour : Component {
	public bool enabled=true;
}

public class MonoBehaviour : Behaviour {

	bool awoken;
	internal bool started;

	internal void Activate()
	{
		if(!awoken)
		{
			awoken=true;
			Engine.Send(this,"Awake");
		}
		if(enabled)
			Engine.Send(this,"OnEnable");
	}

	public void StartCoroutine(IEnumerator routine)
	{
		Engine.Routine r=new Engine.Routine{owner=this,body=routine};
		Engine.routines.Add(r);
		Engine.Resume(r);
	}

	public void StartCoroutine(string methodName)
	{
		StartCoroutine((IEnumerator)Engine.Send(this,methodName));
	}

	public void Invoke(string methodName,float time)
	{
		StartCoroutine(Call(methodName,Time.time+time,0));
	}

	public void InvokeRepeating(string methodName,float time,float repeatRate)
	{
		StartCoroutine(Call(methodName,Time.time+time,repeatRate));
	}

	IEnumerator Call(string methodName,float due,float repeatRate)
	{
		do
		{
			while(Time.time<due)
				yield return null;
			Engine.Send(this,methodName);
			due+=repeatRate;
		} while(repeatRate>0);
	}
}

public class WaitForSeconds {

	internal readonly float seconds;

	public WaitForSeconds(float seconds)
	{
		this.seconds=seconds;
	}
}
}
