/*
 * Opens the message window with the INDEX and SIZE arguments and keeps the command running until
 * the window's open callback fires. When there is no window, setting() reports non-synchronous and
 * running() stops the command at once.
 */
namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// メッセージウインドウ表示コマンド
    /// </summary>
    public class ADVCommandMessageWindowOpen : ADVCommandRunnable
    {
        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum TYPE
        {
            /// <summary>インデックス</summary>
            INDEX = 1,
            /// <summary>サイズ</summary>
            SIZE
        }

        /// <summary>MessageWindowがNULLだった場合に例外処理を行う為のフラグ</summary>
        private bool isMessageWindowNull = false;


        /// <summary>
        /// ADVCommandMessageWindowOpenコンストラクタ.
        /// </summary>
        public ADVCommandMessageWindowOpen()
        {
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <param name="argument">文字列引数.</param>
        /// <param name="resourceManager">リソースマネージャー.</param>
        /// <param name="objectManager">オブジェクトマネージャー.</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            if (objectManager.MessageWindow == null)
            {
                isMessageWindowNull = true;
                return false;
            }

            // Both arguments are parsed as integers, and messageFinish is the completion callback.
            objectManager.MessageWindow.messageWindowOpen(int.Parse(argument[(int)TYPE.INDEX]), int.Parse(argument[(int)TYPE.SIZE]), new EventDelegate.Callback(messageFinish));
            return true;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            // The flag is true here only when setup found no window.
            if (isMessageWindowNull)
            {
                stop();
                yield break;
            }

            // With a window present, the coroutine waits one frame and then ends, leaving
            // isRunning true until messageFinish.
            yield return null;
        }

        /// <summary>
        /// メッセージ終了
        /// </summary>
        public void messageFinish()
        {
            // Sets the flag as well as stopping, so any later pass through running() also takes
            // the stop branch.
            isMessageWindowNull = true;
            stop();
        }
    }
}
