namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// 感情表現を停止
    /// </summary>
    public class ADVCommandStopEmote : ADVCommandRunnable
    {

        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum ArgumentType
        {
            POSOTION = 1
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVCommandStopEmote"/> class.
        /// </summary>
        public ADVCommandStopEmote()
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
            // The position number is cast to EMOTION_TARGET without a check. StopAllEmote covers
            // LEFT, CENTER and RIGHT in one go.
            ADVEmotionManager.EMOTION_TARGET target = (ADVEmotionManager.EMOTION_TARGET)int.Parse(argument[(int)ArgumentType.POSOTION]);
            objectManager.EmotionManager.StopEmo(target);

            return false;
        }

        /// <summary>
        /// Runnings this instance.
        /// </summary>
        /// <returns>The コルーチン.</returns>
        public override IEnumerator running()
        {
            // Ends at once, because the stop was already issued in setting.
            stop();
            yield break;
        }
    }
}
