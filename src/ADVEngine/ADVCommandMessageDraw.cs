/*
 * Writes one line of dialogue into the message window and optionally plays its voice. setting()
 * resolves the voice name from VOICE_ID and applies name substitution to TEXT when enabled. It
 * then starts messageWriter with messageFinish as the callback and reports synchronous. running()
 * plays the voice. When the window exists, the command stays running until messageFinish fires;
 * when it is missing, running() stops the command immediately.
 */
namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// メッセージ描画処理
    /// </summary>
    public class ADVCommandMessageDraw : ADVCommandRunnable
    {
        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum TYPE
        {
            /// <summary>スピード</summary>
            SPEED = 1,
            /// <summary>文字サイズ</summary>
            SIZE,
            /// <summary>ボイスID</summary>
            VOICE_ID,
            /// <summary>タップ待ち</summary>
            TAP_WAIT,
            /// <summary>文章追加フラグ</summary>
            IS_APPEND,
            /// <summary>テキスト</summary>
            TEXT
        }

        /// <summary>MessageWindowがNULLだった場合に例外処理を行う為のフラグ</summary>
        private bool isMessageWindowNull = false;


        /// <summary>リソースネーム</summary>
        private string resouceName = string.Empty;

        /// <summary>
        /// ADVCommandMessageDrawコンストラクタ.
        /// </summary>
        public ADVCommandMessageDraw()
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
            // With no window the voice is never looked up, so resouceName stays empty and no voice
            // plays.
            if (objectManager.MessageWindow == null)
            {
                isMessageWindowNull = true;
                return false;
            }

            //ボイスの流し先をカットコマンドにして、ここではボイスデータのインデックスとして使用する
            resouceName = resourceManager.getResourceName(ADVDefine.ResourceType.VOICE, int.Parse(argument[(int)TYPE.VOICE_ID]));

            string text = argument[(int)TYPE.TEXT];
            // baseSetting copied isReplacement and replacementString from the creator before
            // calling setting(); substitutionText swaps "[@name]" for the replacement.
            if (isReplacement)
            {
                text = ADVUtility.substitutionText(text, replacementString);
            }

            // When the window exists, messageFinish is the only path that stops this command.
            objectManager.MessageWindow.messageWriter(
                float.Parse(argument[(int)TYPE.SPEED]),
                bool.Parse(argument[(int)TYPE.IS_APPEND]),
                bool.Parse(argument[(int)TYPE.TAP_WAIT]),
                text,
                new EventDelegate.Callback(messageFinish),
                int.Parse(argument[(int)TYPE.SIZE])
            );

            return true;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            // The voice starts only after setup has reported back, because baseSetting starts
            // running() after endSetting. It is passed the fixed arguments 0.5f and 0.0f.
            if (resouceName != null && resouceName != string.Empty)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlayStoryVoice(resouceName, 0.5f, 0.0f);
            }

            // With a window present, the coroutine ends here without stopping, and messageFinish
            // stops the command later.
            if (isMessageWindowNull)
            {
                stop();
                yield break;
            }

        }

        /// <summary>
        /// Callback given to messageWriter; clears the running flag when the window signals that
        /// the text is done.
        /// </summary>
        public void messageFinish()
        {
            stop();
        }
    }
}
