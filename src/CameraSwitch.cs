/*
 * Switches which object in the array is active and shows that object's name in the text, starting
 * with index 0; NextCamera activates only the next index, wrapping to the first after the last.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour {

	public GameObject[] objects;
	public Text text;

	private int m_CurrentActiveObject;

	void OnEnable() {
		//最初のカメラの名前を表示する。
		text.text = objects[m_CurrentActiveObject].name;
	}

	public void NextCamera() {
		//配列オブジェクトに次があれば順繰りに、次がなければ最初に戻る。
		int nextactiveobject = m_CurrentActiveObject+1 < objects.Length ? m_CurrentActiveObject + 1 : 0;

		//すべてのオブジェクトに対して連続的に、インデックス値がnextのオブジェクトだけをアクティブにする。
		for (int i=0; i<objects.Length; i++) {
			objects[i].SetActive(i == nextactiveobject);
		}

		//現在のアクティブオブジェクトにnextのインデックスを代入する。
		m_CurrentActiveObject = nextactiveobject;
		text.text = objects[m_CurrentActiveObject].name;
	}
}
