namespace ADVEngine
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// 感情表現
    /// </summary>
    public class ADVCommandPlayEmote : ADVCommandRunnable
    {
        ///<summary>対象のアニメーター</summary>
        Animator targetAnimator;

        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum ArgumentType
        {
            POSOTION = 1,
            EMO_TYPE,
            SYNC_FLAG,
        }

        /// <summary>再生するアニメーションステート名</summary>
        string emoname;

        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVCommandPlayEmote"/> class.
        /// </summary>
        public ADVCommandPlayEmote()
        {
        }

        /// <summary>
        /// initialized this instance.
        /// </summary>
        /// <param name="argument">The 文字列引数.</param>
        /// <param name="resourceManager">The リソースマネージャー.</param>
        /// <param name="objectManager">The オブジェクトマネージャー.</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            // The position number is cast to EMOTION_TARGET without a range check.
            ADVEmotionManager.EMOTION_TARGET target = (ADVEmotionManager.EMOTION_TARGET)int.Parse(argument[(int)ArgumentType.POSOTION]);
            int emoType = int.Parse(argument[(int)ArgumentType.EMO_TYPE]);
            // The state name is two digits, so emoType 3 gives "emo03", and StartEmo is given one
            // less (2).
            emoname = "emo" + emoType.ToString("00");
            bool isSync = bool.Parse(argument[(int)ArgumentType.SYNC_FLAG]);

            targetAnimator = objectManager.EmotionManager.StartEmo(target, emoType - 1);

            return isSync;
        }

        /// <summary>
        /// Runnings this instance.
        /// </summary>
        /// <returns>The コルーチン.</returns>
        public override IEnumerator running()
        {
            // Polls layer 0 every 0.125 s and ends once the animator is no longer in that state.
            while (targetAnimator.GetCurrentAnimatorStateInfo(0).IsName(emoname))
            {
                yield return new WaitForSeconds(0.125f);
            }

            stop();
        }
    }
}
