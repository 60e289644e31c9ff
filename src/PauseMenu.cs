using UnityEngine;

public class PauseMenu : MonoBehaviour {

    /// <summary>
    /// Turns the pause menu off: its object goes inactive.
    /// </summary>
    public void MenuOff() {
        gameObject.SetActive(false);
    }
}
