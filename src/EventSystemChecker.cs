/*
 * After each level load, creates an EventSystem object with standalone and touch input modules if
 * the scene has none, so UI input still gets events.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour {

	void OnLevelWasLoaded(){//ロードが終わった時に呼び出される
		// （*1）既にイベントシステムがあれば何もしない
		if (FindObjectOfType<EventSystem>()) {
		}
		else {//シーン上になければ
			GameObject eventSystem = new GameObject("EventSystem");//イベントシステムのゲームオブジェクトを生成する（*2）
			eventSystem.AddComponent<EventSystem>();//生成したオブジェクトにイベントシステムと入力モジュールを追加する
			eventSystem.AddComponent<StandaloneInputModule>().forceModuleActive = true;
			eventSystem.AddComponent<TouchInputModule>();
		}
	}
}
