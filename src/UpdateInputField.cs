/*
 * Edits a player name stored under PlayerPrefName. Start writes a default if nothing is stored and
 * puts that default in the field. FinalName saves the field's text and raises FinalizeName so
 * listening labels reload.
 */
using UnityEngine;
using UnityEngine.UI;
public class UpdateInputField : MonoBehaviour {

	public delegate void Name();
	public string PlayerPrefName;
	public string DummyName;


	public static event Name FinalizeName;
	void Start () 
	{

		if(PlayerPrefs.GetString(PlayerPrefName)==string.Empty)
		{
			PlayerPrefs.SetString(PlayerPrefName,"你");
		}
		GetComponent<InputField>().text="你";
	
	}
	
	public void FinalName()
	{
		PlayerPrefs.SetString(PlayerPrefName,GetComponent<InputField>().text);
		
		Debug.Log (PlayerPrefs.GetString(PlayerPrefName));

		// Skips the raise when no listener is subscribed, since invoking a null event throws.
		if(FinalizeName !=null)
		{
		FinalizeName();
		}


	}
}
