/*
 * Achievement icon on the home footer. When achievementStatus is 1 it shows tutoCount as a badge
 * capped at 99 and hidden at zero, and any other status hides the whole icon. Unlike the
 * information, mail and kitchenette icons, a tap checks only Scene.fButtonEnable, not
 * HomeScene.s_IsDontAction, before opening Achievement.
 */
using UnityEngine;

/**
 * @brief   実績アイコン(ホーム画面のフッターボタンの一つ)
 */
public class TutorialIcon : MonoBehaviour {

		private const int LIMIT = 99;
		
		public NumAndAdjustBG numObj;
        
        public void OnFinishedDownload(HomeData DLdata)
        {
			
            if( DLdata.achievementStatus == 1 ){
                //実績
                numObj.SetLimit(LIMIT);
                numObj.SetNumber(DLdata.tutoCount);
                bool IsActive = ((0 < DLdata.tutoCount) && (1 == DLdata.achievementStatus)) ? true : false;
                if (this.numObj.gameObject.activeSelf != IsActive)
                {
                    this.numObj.gameObject.SetActive(IsActive);
                }
            } else {
                //見れない
                this.gameObject.SetActive( false );
            }
        }

		
		public void OnTouchIcon()
		{
            if (Scene.fButtonEnable) {
                Scene.fButtonEnable = false;
                SceneManager.Instance.SetNextSceneAdditive("Achievement", true);
            }
		}
	
	// Update is called once per frame
	void Update () {
	
	}
    void Start()
    {
    }
}
