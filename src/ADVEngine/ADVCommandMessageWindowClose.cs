/*
 * Closes the message window and keeps the command running until the window's close callback fires.
 * When there is no window, setting() reports non-synchronous and running() stops the command at
 * once.
 */
namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// メッセージウインドウ閉じる処理
    /// </summary>
    public class ADVCommandMessageWindowClose : ADVCommandRunnable
    {
        /// <summary>MessageWindowがNULLだった場合に例外処理を行う為のフラグ</summary>
        private bool isMessageWindowNull = false;

        /// <summary>
        /// ADVCommandMessageWindowCloseコンストラクタ.
        /// </summary>
        public ADVCommandMessageWindowClose()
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
            if (objectManager.MessageWindow == null)
            {
                isMessageWindowNull = true;
                return false;
            }

            // messageFinish is the only path that stops the command when the window exists.
            objectManager.MessageWindow.messageWindowClose(new EventDelegate.Callback(messageFinish));
            return true;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>The 実行.</returns>
        public override IEnumerator running()
        {
            // With a window present, the coroutine ends without stopping and leaves isRunning true
            // for the callback to clear.
            if (isMessageWindowNull)
            {
                stop();
                yield break;
            }
        }

        /// <summary>
        /// コールバック関数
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
