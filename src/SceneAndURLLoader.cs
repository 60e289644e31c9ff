/*
 * Loads a named scene after switching off the child pause menu cached in Awake, and opens URLs.
 */
using UnityEngine;

public class SceneAndURLLoader : MonoBehaviour {

    PauseMenu m_PauseMenu;

    void Awake()
    {
        m_PauseMenu = GetComponentInChildren<PauseMenu>();
    }

	public void SceneLoad(string sceneName) {
        m_PauseMenu.MenuOff();
		Application.LoadLevel(sceneName);
	}

	public void LoadURL(string url) {
		Application.OpenURL(url);
	}
}
