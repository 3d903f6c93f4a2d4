/*
 * Each frame, sets the menu background to the first texture in MENU state and the second in
 * UPGRADE state.
 */
using UnityEngine;

public class CameraMenu : MonoBehaviour {
	public Texture2D[] fondTexture;
	public GUITexture fond;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Game.instance.state == Game.STATES.MENU){
			fond.texture = fondTexture[0];
		}
		if(Game.instance.state == Game.STATES.UPGRADE){
			fond.texture = fondTexture[1];
		}
	}
}
