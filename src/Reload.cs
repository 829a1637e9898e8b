using UnityEngine;
using UnityEngine.SceneManagement;

public class Reload : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Loads the scene named "Main" as soon as this object starts. That name must be in the
		// build's scene list.
		SceneManager.LoadScene("Main");
	}
}
