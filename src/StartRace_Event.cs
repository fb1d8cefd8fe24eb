/*
 * Begins the race from a UI action: it swaps two object sets, plays the start sound and calls the
 * player's StartRace half a second later. In Scene1, Go also freezes time, and Ok releases it
 * once.
 */
using UnityEngine;

public class StartRace_Event : MonoBehaviour {

	public GameObject[] ActivateObjects,DeactivateObjects;
	public AudioSource StartRaceSound;
	public PlayerControler Player;
	bool once=true;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void StartRace()
	{
		for(int i=0;i<ActivateObjects.Length;i++)
		{
			ActivateObjects[i].SetActive(true);
		}
		for(int i=0;i<DeactivateObjects.Length;i++)
		{
			DeactivateObjects[i].SetActive(false);
		}
		
		StartRaceSound.Play();
		// Invoke counts scaled time, so the delay passes only while time is running.
		Invoke("Go",0.5f);
		
	}
	
	public void Go()
	{
		if(Application.loadedLevelName=="Scene1")
		{
			Time.timeScale=0;
		}
		Player.StartRace();
	}
	
	public void Ok()
	{
		// Only the first Ok unfreezes time; later calls do nothing.
		if(once)
		{
			Time.timeScale=1;
			once=false;
		}
	}
}
