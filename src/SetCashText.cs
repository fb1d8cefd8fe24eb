/*
 * Shows the stored Cash value in this Text, re-read every frame so rewards appear at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetCashText : MonoBehaviour {

	void Start () 
	{
	
	}
	
	void Update () 
	{
		GetComponent<Text>().text=PlayerPrefs.GetInt("Cash").ToString();
	}
}
