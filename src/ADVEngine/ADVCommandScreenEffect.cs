/*
 * Runs a full-screen fade on the OverlayUIController and holds the script until it ends. setting()
 * parses the effect id and time and starts a fade-out (id 1) or fade-in (id 2), then reports
 * synchronous. running() waits on the controller's waitFade coroutine before stopping.
 */
namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// スクリーンエフェクト
    /// </summary>
    public class ADVCommandScreenEffect : ADVCommandRunnable
    {
        /// <summary>エフェクトタイプ</summary>
        private enum EffectType
        {
            FADE_OUT = 1,
            FADE_IN = 2,
        }

        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum ArgumentType
        {
            ID = 1,
            TIME
        }

        /// <summary>
        /// ADVCommandScreenEffectコンストラクタ.
        /// </summary>
        public ADVCommandScreenEffect()
        {
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <returns>同期設定</returns>
        /// <param name="argument">引数</param>
        /// <param name="resourceManager">リソースマネージャ</param>
        /// <param name="objectManager">オブジェクトマネージャ</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            int type = int.Parse(argument[(int)ArgumentType.ID]);
            // The "5.0" fallback applies only when the element is null; a line with no TIME
            // element fails on the index instead.
            string time = argument[(int)ArgumentType.TIME] ?? "5.0";

            float effectTime = float.Parse(time);
            // Any id other than 1 or 2 starts no fade, but running() still waits on waitFade.
            switch ((EffectType)type)
            {
                case EffectType.FADE_OUT:
                    OverlayUIController.FadeOut(effectTime, 0f, 0f, 0f, 1f, true);
                    break;

                case EffectType.FADE_IN:
                    OverlayUIController.FadeIn(effectTime);
                    break;
            }

            //スクリーンエフェクトの場合は
            //演出が終わるまで待機する
            return true;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            // The end is timed by the overlay's own fade coroutine, not by effectTime.
            yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
            stop();
        }
    }
}
