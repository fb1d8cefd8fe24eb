/*
 * Pins a humanoid's feet and hands to four scene transforms during Unity's IK pass, and all four
 * goals use one shared weight. Start caches the Animator that OnAnimatorIK drives. Unity calls
 * that callback only when the Animator layer has IK Pass enabled.
 */
using UnityEngine;

public class IKHandler : MonoBehaviour {

	private Animator anim;

	public Transform leftIKTarget;
	public Transform rightIKTarget;


	public Transform leftHandTarget;
	public Transform rightHandTarget;

	/// <summary>
	/// Used for all four goals: 0 keeps the animated pose and 1 places each limb exactly on its
	/// target.
	/// </summary>
	public float ikWeight;



	// Use this for initialization
	void Start () {
	
		anim = GetComponent<Animator> ();

	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnAnimatorIK()
	{

				//Legs 0 is left   1 is right
		anim.SetIKPositionWeight(AvatarIKGoal.LeftFoot, ikWeight);
		anim.SetIKPositionWeight(AvatarIKGoal.RightFoot, ikWeight);

		// These positions only take effect in proportion to the weights set above.
		anim.SetIKPosition(AvatarIKGoal.LeftFoot, leftIKTarget.position);
		anim.SetIKPosition(AvatarIKGoal.RightFoot, rightIKTarget.position);

				
				
				// Hands
		anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, ikWeight);
		anim.SetIKPositionWeight(AvatarIKGoal.RightHand, ikWeight);
				
		anim.SetIKPosition(AvatarIKGoal.LeftHand,leftHandTarget.position);
		anim.SetIKPosition(AvatarIKGoal.RightHand, rightHandTarget.position);
		
		}
		


}
