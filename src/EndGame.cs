/*
 * When an object tagged Player enters this trigger, plays the win sound at this position and
 * raises OnWin.
 */
using UnityEngine;
using UnityEngine.Events;

public class EndGame : MonoBehaviour {
    public UnityEvent OnWin;
    public AudioClip winSound;
    
    void Start () {
    
    }

    void OnTriggerEnter (Collider other) {
        if (other.gameObject.tag == "Player") {
            AudioSource.PlayClipAtPoint (winSound, transform.position);
            OnWin.Invoke ();
        }
    }
}
