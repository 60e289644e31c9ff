/*
 * Instantiates a copy of the menu UI prefab when this component awakes.
 */
using UnityEngine;

public class MenuSceneLoader : MonoBehaviour {

    public GameObject menuUI;
    private GameObject m_Go = null;

    void Awake()
    {
        if (m_Go == null)
        {
            m_Go = Instantiate(menuUI);
        }
    }
}
