using UnityEngine;

/// <summary>
/// Lets a UI button quit the application.
/// </summary>
public class ApplicationAccess : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void QuitGame()
	{
		Application.Quit();
	}
}
