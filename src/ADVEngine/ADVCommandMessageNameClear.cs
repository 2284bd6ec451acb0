namespace ADVEngine
{
    /// <summary>
    /// メッセージ名クリア処理
    /// </summary>
    public class ADVCommandMessageNameClear : ADVCommandRunnable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVCommandMessageNameClear"/> class.
        /// </summary>
        public ADVCommandMessageNameClear()
        {
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <param name="argument">文字列引数</param>
        /// <param name="resourceManager">リソースマネージャー</param>
        /// <param name="objectManager">オブジェクトマネージャー</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            // Does nothing without a window. The base running() ends the command immediately.
            if (objectManager.MessageWindow != null)
            {
                objectManager.MessageWindow.characterNameClear();
            }

            return false;
        }
    }
}
