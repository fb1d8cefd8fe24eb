using UnityEngine;

public class gamplaymanager : MonoBehaviour {

	public static AsyncOperation async1;

	public void LoadLevel(int level)
	{
		async1=Application.LoadLevelAsync(level);
	}
}
