/*
 * Destroys the whole game object of each collider that enters this object's trigger.
 */
using UnityEngine;

public class killer : MonoBehaviour {

	void OnTriggerEnter (Collider other)
	{
		Destroy(other.gameObject);
	}
}
