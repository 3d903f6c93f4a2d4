/*
 * When the rigidbody first sleeps, removes it, makes the collider a trigger and plays any
 * animation, once only.
 */
using UnityEngine;

public class DestroyRigidbody : MonoBehaviour {
	private bool rigidbodyActive=true;
	
	// Use this for initialization
	void Start () {
	
	}
	

	void Update () {
		if(rigidbodyActive && rigidbody.IsSleeping()){
			Destroy(rigidbody);
			rigidbodyActive=false;
			gameObject.collider.isTrigger=true;
			if(animation!=null){
				animation.Play();
			}
		}
		
	}
}
