/*
 * Replaces the background texture of the object manager's bg object with the BG resource whose key
 * is given in the command, either at once or through a fade. setting reads the arguments and, when
 * a fade time is given, adds a TweenColor that tints the background from white to black.
 * onFinishFade then swaps the texture, plays the tween back to white, and on the second finish
 * destroys the tween and stops the command. Without a fade, end swaps the texture immediately and
 * running stops the command on its first pass.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ADVEngine
{
    public class ADVCommandBackGroundDraw : ADVCommandRunnable
    {
        /// <summary>
        /// Positions in the argument array; numbering starts at 1, so index 0, the command name
        /// field, is never read here.
        /// </summary>
        enum ArgmentType
        {
            RESOURCE =1,
            FADE,
        }

        private GameObject bg;
        private TweenColor bgTweenColor;
        private int targetResource;

        [SerializeField]
        private float fade;

        private ADVResourceManager resourceManager;
        
        private bool isStop;

        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            this.resourceManager = resourceManager;

			bg = objectManager.bg;
            isStop = false;

            targetResource = int.Parse(argument[(int)ArgmentType.RESOURCE]);
            string Str = argument[(int)ArgmentType.FADE];
            // An empty fade field gives 0, which skips the tween; "BackGroundDraw,2,0.5" fades for
            // 0.5 seconds each way, about one second in total.
            fade = Str.Length > 0 ? float.Parse(Str) : 0.0f;

            //フェードの必要があるかを判定して必要ならフェードを開始
            if (bg != null && fade > 0)
            {
                bgTweenColor = bg.AddComponent<TweenColor>();
                bgTweenColor.duration = fade;
                bgTweenColor.enabled = false;
                bgTweenColor.to = Color.black;
                bgTweenColor.from = Color.white;
                bgTweenColor.SetOnFinished(onFinishFade);
                bgTweenColor.ResetToBeginning();
                bgTweenColor.PlayForward();
            }
            else
            {
                end();
            }

            // Returns false when the object manager has no background, after end has already
            // marked the command finished.
            return bg != null;
        }

        /// <summary>
        /// フェード終了時
        /// </summary>
        private void onFinishFade()
        {
            //フェードインからフェードアウトに切り替え
            if (bgTweenColor.direction == AnimationOrTween.Direction.Forward)
            {
                  
				// Forward direction means the darkening half has just ended, so the texture is
				// replaced while the screen is black.
				var assetName = resourceManager.getResourceName(ADVDefine.ResourceType.BG, targetResource) ;

	            var temp = AssetBundleManager.Instance.GetMainAsset(assetName, typeof(Texture2D));

                //SpriteからTexture2Dに型変換
                var texture = temp.GetType() == typeof(Sprite) ? ((Sprite)temp).texture : (Texture2D)temp;

                bg.GetComponent<UITexture>().mainTexture = texture;

                //次のフェードを開始
                bgTweenColor.PlayReverse();
            }
            //フェードが終わったので終了
            else
            {
                //フェードの削除
                Destroy(bgTweenColor);

                //コマンドの終了
                stop();
                isStop = true;
            }
        }

        /// <summary>
        /// フェードなしの場合の画像表示処理
        /// </summary>
        private void end()
        {
            if (bg != null)
            {
				var assetName = resourceManager.getResourceName(ADVDefine.ResourceType.BG, targetResource) ;
				
				var temp = AssetBundleManager.Instance.GetMainAsset(assetName, typeof(Texture2D));
				
				//SpriteからTexture2Dに型変換
				var texture = temp.GetType() == typeof(Sprite) ? ((Sprite)temp).texture : (Texture2D)temp;
                
                //背景の写真を変更
                bg.GetComponent<UITexture>().mainTexture = texture;
            }
            isStop = true;
        }

        public override IEnumerator running()
        {
			// With a fade in progress neither condition holds, so the command keeps running until
			// onFinishFade calls stop.
			if (bg == null || isStop)
			{
				stop();
			}
            yield break;
        }
    }
}
