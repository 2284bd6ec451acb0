namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// スキップ機能をOFF
    /// </summary>
    public class ADVCommandOffSkip : ADVCommandRunnable
    {
        /// <summary>
        /// ADVCommandOffSkipコンストラクタ.
        /// </summary>
        public ADVCommandOffSkip()
        {
        }

        /// <summary>
        /// スキップ機能OFF設定
        /// </summary>
        /// <param name="argument">The 文字列引数.</param>
        /// <param name="resourceManager">The リソースマネージャー.</param>
        /// <param name="objectManager">The オブジェクトマネージャー.</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            // There is no null check, so MessageWindow must be present.
            objectManager.MessageWindow.offSkipFnc();

            return false;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン.</returns>
        public override IEnumerator running()
        {
            // Ends at once, because the skip change was already applied in setting.
            stop();
            yield break;
        }
    }
}
