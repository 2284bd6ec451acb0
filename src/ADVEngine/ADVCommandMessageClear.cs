namespace ADVEngine
{
    /// <summary>
    /// メッセージクリア処理
    /// </summary>
    public class ADVCommandMessageClear : ADVCommandRunnable
    {
        /// <summary>
        /// ADVCommandMessageClearコンストラクタ.
        /// </summary>
        public ADVCommandMessageClear()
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
            // Assumes MessageWindow is present. It returns false, and the base running() ends the
            // command at once.
            objectManager.MessageWindow.messageClear();

            return false;
        }
    }
}
