/*
 * Draws the main menu: a background image scaled to the screen width and centered, plus info and
 * play buttons that load the Instructions and LevelChoice scenes. Start computes the scale factor
 * and image rectangle once, and OnGUI reuses them each frame.
 */
using UnityEngine;

public class S_Main : MonoBehaviour {
	public int stageAmount;
	public int levelsPerStage;
	
	public Texture2D mainBGImg;

	public GUIStyle StyleMainBtnInfo;
	public GUIStyle StyleMainBtnPlay;

	float bgImgW;
	float bgImgH;
	float bgImgX;
	float bgImgY;
	float btnW;
	float btnH;
	float wPerc;

	void Awake(){
		
	}

	// Use this for initialization
	void Start () {
		bgImgW = mainBGImg.width;
		// The *100 and *0.01 cancel, so wPerc is just Screen.width divided by the image width; a
		// 960-wide image on a 480-wide screen gives 0.5 and a 480-wide rectangle.
		wPerc = ((Screen.width / bgImgW) * 100) * 0.01f;
		bgImgW *= wPerc;
		bgImgH = mainBGImg.height * wPerc;
		bgImgX = Screen.width * 0.5f - bgImgW * 0.5f;
		bgImgY = Screen.height * 0.5f - bgImgH * 0.5f;

	}
	
	void OnGUI(){
		GUI.Box(new Rect(bgImgX, bgImgY, bgImgW, bgImgH), mainBGImg);

		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
			GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					btnW = StyleMainBtnInfo.normal.background.width;
					btnH = StyleMainBtnInfo.normal.background.height;
					// Buttons keep their texture size at 960 pixels wide or more and shrink by
					// wPerc only below that.
					if(Screen.width < 960){
						btnW *= wPerc;
						btnH *= wPerc;
					}
						if(GUILayout.Button(string.Empty, StyleMainBtnInfo, GUILayout.Width(btnW), 
						                    GUILayout.Height(btnH)))
						{
							Application.LoadLevel("Instructions");
						}
					GUILayout.FlexibleSpace();
						if(GUILayout.Button(string.Empty, StyleMainBtnPlay, GUILayout.Width(btnW), 
					                    GUILayout.Height(btnH)))
						{
							Application.LoadLevel("LevelChoice");
						}
					GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(20);
			GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
