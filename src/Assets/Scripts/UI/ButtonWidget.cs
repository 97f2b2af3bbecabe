/*
 * Loads the scene at build index 1 on any key press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonWidget : MonoBehaviour {

	void Update() {
		if (Input.anyKeyDown) {
			SceneManager.LoadScene(1);
		}
	}
}
