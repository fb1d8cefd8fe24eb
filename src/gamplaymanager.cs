/*
 * Starts an async level load and keeps the operation in a static field.
 */
using UnityEngine;

public class gamplaymanager : MonoBehaviour {

	public static AsyncOperation asyncLoad;

	public void LoadLevel(int level)
	{
		asyncLoad=Application.LoadLevelAsync(level);
	}
}
