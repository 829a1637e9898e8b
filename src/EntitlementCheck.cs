/*
 * This gate scene initializes the Oculus Platform and asks whether the user is entitled to the
 * application. On success it loads Main; on error it shows a French or English message and then
 * quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Oculus.Platform;

public class EntitlementCheck : MonoBehaviour {

	public Text errorMessage;

	void Start() {
		Oculus.Platform.Core.Initialize(string.Empty);
		Oculus.Platform.Entitlements.IsUserEntitledToApplication().OnComplete(entitlementResponse);
	}

	public void entitlementResponse (Oculus.Platform.Message msg)
	{
		if (msg.IsError) {
			this.errorMessage.gameObject.SetActive(true);
			this.errorMessage.text = Application.systemLanguage == SystemLanguage.French ? "L'application n'est pas permise" : "The application cannot be initialized";
			StartCoroutine(QuitApplication());
		}
		else {
			SceneManager.LoadScene("Main");
		}
	}

	IEnumerator QuitApplication ()
	{
		// Quit is first attempted after 5 s, leaving the message on screen, and is retried every 5
		// s after that.
		while (true) {
			yield return new WaitForSeconds(5.0f);
			Application.Quit();
		}
	}
}
