/*
 * Shows the TEXT argument as the speaker name in the message window, and does nothing when no
 * window exists. It returns false and keeps the base running(), which clears the running flag at
 * once, so the name change never holds the script.
 */
namespace ADVEngine
{
    /// <summary>
    /// メッセージ名描画処理
    /// </summary>
    public class ADVCommandMessageNameDraw : ADVCommandRunnable
    {
        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum TYPE
        {
            /// <summary>テキスト</summary>
            TEXT = 1
        }

        /// <summary>
        /// ADVCommandMessageNameDrawコンストラクタ.
        /// </summary>
        public ADVCommandMessageNameDraw()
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
            if (objectManager.MessageWindow != null)
            {
                objectManager.MessageWindow.setCharacterName(argument[(int)TYPE.TEXT]);
            }

            return false;
        }
    }
}
