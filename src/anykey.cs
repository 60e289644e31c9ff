/*
 * Loads the scene at LoadSceneIndex when any key is held more than five seconds after Start.
 */
using UnityEngine;
 
public class anykey : MonoBehaviour
{
    [SerializeField]
    private int LoadSceneIndex = 0;
    private float time = 0.0f;
 
    void Start ()
    {
        time = Time.time;
    }
 
    void Update ()
    {
        if(Input.anyKey && Time.time - time > 5.0f)
        {
            Application.LoadLevel(LoadSceneIndex);
        }
    }
}
