/*
 * Clicking this UI element reloads the currently loaded level asynchronously by its name.
 */
using UnityEngine;
using UnityEngine.EventSystems;//周辺機器（特にマウス）からの信号に対するリアルタイムな処

public class LevelReset : MonoBehaviour,IPointerClickHandler
{
	public void OnPointerClick (PointerEventData data) {
		Application.LoadLevelAsync(Application.loadedLevelName);
	}

	void Update ()
	{
	
	}
}
