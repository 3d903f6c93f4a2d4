/*
 * Turns its own object on each frame while the victory camera is enabled.
 */
using UnityEngine;

public class BouleMagique : MonoBehaviour {
	public Camera cameraVictoire;
	

	void Start () {

	}
	
	void Update () {
		if(cameraVictoire.enabled){
			gameObject.SetActive(true);
		}
	}
}
