namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// スキップ機能をON
    /// </summary>
    public class ADVCommandOnSkip : ADVCommandRunnable
    {

        /// <summary>
        /// ADVCommandOnSkipコンストラクタ.
        /// </summary>
        public ADVCommandOnSkip()
        {
        }

        /// <summary>
        /// スキップ機能ON設定
        /// </summary>
        /// <param name="argument">引数</param>
        /// <param name="resourceManager">リソースマネージャ</param>
        /// <param name="objectManager">オブジェクトマネージャ</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            // There is no null check, so MessageWindow must be present.
            objectManager.MessageWindow.onSkipFnc();

            return false;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            // Ends at once, because the skip change was already applied in setting.
            stop();
            yield break;
        }
    }
}
