// Stand-in for the Unity engine: the built-in components the scripts use.
using System.Collections.Generic;

namespace UnityEngine {

public class Transform : Component {

	Transform parent;
	Vector3 localPosition;
	readonly List<Transform> children=new List<Transform>();
	public Quaternion rotation=Quaternion.identity;

	public Vector3 position
	{
		// World position here adds only the parent's position, unlike Unity, which also applies
		// the parent's rotation and scale.
		get { return parent==null ? localPosition : parent.position+localPosition; }
		set { localPosition=parent==null ? value : value-parent.position; }
	}

	public Vector3 forward { get { return rotation*new Vector3(0,0,1); } }
	public int childCount { get { return children.Count; } }

	public Transform GetChild(int index)
	{
		return children[index];
	}

	/// <summary>
	/// Unlike Unity, the child stays in its old parent's children list, and a null parent throws.
	/// </summary>
	public void SetParent(Transform newParent)
	{
		Vector3 keep=position;
		parent=newParent;
		newParent.children.Add(this);
		position=keep;
	}

	public void LookAt(Vector3 worldPosition)
	{
		rotation=Quaternion.LookRotation(worldPosition-position);
	}
}

public class RectTransform : Transform {
	public Vector2 anchoredPosition;
}

public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

public class Animator : Behaviour {

	public float speed=1;
	public bool applyRootMotion;
	readonly Dictionary<string,bool> bools=new Dictionary<string,bool>();
	readonly Dictionary<AvatarIKGoal,Vector3> ikPositions=new Dictionary<AvatarIKGoal,Vector3>();
	readonly Dictionary<AvatarIKGoal,float> ikWeights=new Dictionary<AvatarIKGoal,float>();

	public void SetBool(string name,bool value)
	{
		bools[name]=value;
	}

	public bool GetBool(string name)
	{
		return bools.GetValueOrDefault(name);
	}

	public void SetIKPosition(AvatarIKGoal goal,Vector3 goalPosition)
	{
		ikPositions[goal]=goalPosition;
	}

	public Vector3 GetIKPosition(AvatarIKGoal goal)
	{
		return ikPositions.GetValueOrDefault(goal);
	}

	public void SetIKPositionWeight(AvatarIKGoal goal,float value)
	{
		ikWeights[goal]=value;
	}

	public float GetIKPositionWeight(AvatarIKGoal goal)
	{
		return ikWeights.GetValueOrDefault(goal);
	}
}

public class Animation : Behaviour {

	public string played;

	public void Play(string animation)
	{
		played=animation;
	}
}

public class AudioClip : Object {
}

public class AudioSource : Behaviour {

	public AudioClip clip,played;

	public void Play()
	{
		played=clip;
	}

	public void PlayOneShot(AudioClip clip)
	{
		played=clip;
	}
}

public class Collider : Component {

	public Vector3 size;

	internal bool Overlaps(Collider other)
	{
		Vector3 d=transform.position-other.transform.position,reach=(size+other.size)*0.5f;
		return System.Math.Abs(d.x)<reach.x && System.Math.Abs(d.y)<reach.y && System.Math.Abs(d.z)<reach.z;
	}
}
}
