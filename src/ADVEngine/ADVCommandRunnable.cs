/*
 * Base component for every script command. ADVCommandCreater sends baseSetting, which registers
 * the command with the coroutine manager and copies the replacement settings. It then calls the
 * subclass's setting() and reports its result through endSetting. Finally it raises isRunning and
 * starts the subclass's running() coroutine. isRunning stays true until stop() is called from
 * running() or from a completion callback.
 */
namespace ADVEngine
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// コマンド実行クラス
    /// </summary>
    public class ADVCommandRunnable : MonoBehaviour
    {
        /// <summary>動作中フラグ</summary>
        private bool isRunningFlag = false;

        /// <summary>replacement</summary>
        [SerializeField]
        protected bool isReplacement = false;

        /// <summary>文字列入れ替え</summary>
        [SerializeField]
        protected string replacementString = string.Empty;

        /// <summary>
        /// 動作中フラグ
        /// </summary>
        /// <value><c>true</c> if is running flag; otherwise, <c>false</c>.</value>
        public bool isRunning
        {
            get
            {
                return isRunningFlag;
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void stop()
        {
            isRunningFlag = false;
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <param name="argument">引数</param>
        public void baseSetting(ADVCommandArgumentObject argument)
        {
            isReplacement = false;
            replacementString = string.Empty;
            // Registered before setup, so the command is tracked even when setting() returns
            // early.
            argument.corutineManager.addRunnable(this);
            isReplacement = argument.isReplacement;
            replacementString = argument.stringReplacement;
            // The value returned by setting() goes to endSetting, which tells the creator whether
            // the command is synchronous.
            argument.endSetting(setting(argument.argument, argument.resourceManager, argument.objectManager));

            // Raised only after setting() returns; a subclass that never calls stop() leaves
            // isRunning true.
            isRunningFlag = true;

            StartCoroutine(running());
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <returns>同期処理</returns>
        /// <param name="argument">文字列引数</param>
        /// <param name="resourceManager">リソースマネージャー</param>
        /// <param name="objectManager">オブジェクトマネージャー</param>
        protected virtual bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            // Fallback for a command that does not override setting(): it logs a warning and
            // reports synchronous.
            MBEDebug.LogWarning("[ ADVCommandRunnable ] Please be setting method : " + gameObject.name);
            return true;
        }

        /// <summary>
        /// コルーチン起動
        /// </summary>
        /// <returns>コルーチン</returns>
        public virtual IEnumerator running()
        {
            // Default for commands that do all their work in setting(): clears the flag at once.
            isRunningFlag = false;
            yield break;
        }
    }
}
