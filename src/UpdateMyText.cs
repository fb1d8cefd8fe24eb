/*
 * Displays the string stored under MyPrefName and reloads it whenever UpdateInputField raises
 * FinalizeName, staying subscribed only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class UpdateMyText : MonoBehaviour {



	public string MyPrefName;

	void OnEnable()
	{
		UpdateInputField.FinalizeName+= new UpdateInputField.Name(ChangeMyName);
	}
	void OnDisable()
	{
		// The event is static, so without this it would keep calling this component after it is
		// disabled.
		UpdateInputField.FinalizeName-= new UpdateInputField.Name(ChangeMyName);
	}

	void Start () 
	{

		GetComponent<Text>().text=PlayerPrefs.GetString(MyPrefName);
	
	}
	
	public void ChangeMyName()
	{
		GetComponent<Text>().text=PlayerPrefs.GetString(MyPrefName);
	}
	
}
