/*
 * Each frame, polls the streaming progress of the scene named by the static levelToLoad, which the
 * main menu sets before opening the loading scene.
 */
using UnityEngine;

public class S_WaitForLevelToLoad : MonoBehaviour {
   private bool b_continueOn;
   public float percentage;
   public string guiText = string.Empty;
   public static string levelToLoad;
   private int increment;
   void Start() {
      b_continueOn = false;
   }
   void Update() {
      // The flag makes sure the ad banner is removed and the async load started once; after that
      // only the counter advances.
      if (!b_continueOn) {
         if (this.GetPercentageForprogress() == 1) {
            if (Application.CanStreamedLevelBeLoaded(S_WaitForLevelToLoad.levelToLoad)){
               b_continueOn = true;
				AdBinding.destroyAdBanner();
               Application.LoadLevelAsync(S_WaitForLevelToLoad.levelToLoad);
            }
         } else {
               // Shown as a percent: progress 0.45 gives 45.
               percentage = GetPercentageForprogress() * 100;
         }
      } else {
      increment++;
      }
   }
   
   private float GetPercentageForprogress() {
      return Application.GetStreamProgressForLevel(S_WaitForLevelToLoad.levelToLoad);
   }
}
