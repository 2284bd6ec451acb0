namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// 感情表現を全て停止
    /// </summary>
    public class ADVCommandStopAllEmote : ADVCommandRunnable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVCommandStopAllEmote"/> class.
        /// </summary>
        public ADVCommandStopAllEmote()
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
            // Stops the three targets in turn; no argument is read.
            objectManager.EmotionManager.StopEmo(ADVEmotionManager.EMOTION_TARGET.LEFT);
            objectManager.EmotionManager.StopEmo(ADVEmotionManager.EMOTION_TARGET.CENTER);
            objectManager.EmotionManager.StopEmo(ADVEmotionManager.EMOTION_TARGET.RIGHT);

            return false;
        }

        /// <summary>
        /// Runnings this instance.
        /// </summary>
        /// <returns>The コルーチン.</returns>
        public override IEnumerator running()
        {
            // There is nothing to wait for, because the stops were issued in setting.
            stop();
            yield break;
        }
    }
}
