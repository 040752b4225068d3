/*
 * Clicking this object's collider logs the stage count and loads the Stages scene.
 */
using UnityEngine;

public class S_BtnStages : MonoBehaviour {

	void OnMouseDown () {

		Debug.Log ("StageAmt " + S_Config.stageAmt);
	
		Application.LoadLevel ("Stages");				//Load Stage Scene
		
	
	}
}
