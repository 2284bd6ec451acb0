/*
 * Builds and starts one script command. create() makes a child GameObject, adds the component
 * whose class name is "ADVCommand" plus the first argument, and sends it "baseSetting" with an
 * ADVCommandArgumentObject. The command reports its setup result through endSetting, which sends
 * "setSynchronism" to the creator's GameObject. That sets synchronism and isSetting, and the
 * create coroutine finishes once wait() sees isSetting. Callers then read isSynchronism. A
 * replacement string stored on the creator is copied into every later argument object until
 * stringReplacementClear is called.
 */
namespace ADVEngine
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// 文字列引数渡しクラス.
    /// </summary>
    public class ADVCommandArgumentObject
    {
        /// <summary>
        /// The whole split script line: index 0 is the command name, and command-specific values
        /// start at index 1.
        /// </summary>
        public string[] argument;
        public ADVResourceManager resourceManager;
        public ADVObjectManager objectManager;
        public ADVCorutineManager corutineManager;
        /// <summary>
        /// The GameObject that endSetting notifies; create always passes the creator's own
        /// GameObject.
        /// </summary>
        public GameObject receiver;
        public bool isReplacement;
        public string stringReplacement = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVCommandArgumentObject"/> class.
        /// </summary>
        /// <param name="argument">Argument.</param>
        /// <param name="resourceManager">Resource manager.</param>
        /// <param name="objectManager">Object manager.</param>
        /// <param name="corutineManager">Corutine manager.</param>
        /// <param name="receiver">Receiver.</param>
        public ADVCommandArgumentObject(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager, ADVCorutineManager corutineManager, GameObject receiver)
        {
            this.argument = argument;
            this.resourceManager = resourceManager;
            this.objectManager = objectManager;
            this.corutineManager = corutineManager;
            this.receiver = receiver;
            this.stringReplacement = string.Empty;
            this.isReplacement = false;
        }

        /// <summary>
        /// 入れ替え文字列設定
        /// </summary>
        /// <param name="replacement">Replacement.</param>
        public void setStringReplacement(string replacement)
        {
            this.stringReplacement = replacement;
            this.isReplacement = true;
        }

        /// <summary>
        /// 設定終了
        /// </summary>
        public void endSetting(bool synchronism)
        {
            if (receiver != null)
            {
                // SendMessage reaches the private setSynchronism on the receiver's components.
                receiver.SendMessage("setSynchronism", synchronism);
            }
        }
    }

    /// <summary>
    /// ADVコマンドオブジェクト作成クラス.
    /// </summary>
    public class ADVCommandCreater : MonoBehaviour
    {
        /// <summary>
        /// Joined with the command name to give both the child's name and its component type, e.g.
        /// "Wait" gives ADVCommandWait.
        /// </summary>
        const string ADV_COMMAND_STRING = "ADVCommand";

        /// <summary>
        /// Raised by setSynchronism and polled by wait(); create resets it before each command is
        /// sent.
        /// </summary>
        private bool isSetting = false;

        [SerializeField]
        private bool isReplacement = false;

        /// <summary>
        /// 同期設定
        /// </summary>
        private bool synchronism = true;

        [SerializeField]
        private string stringReplacement = string.Empty;


        /// <summary>
        /// ADVCommandCreaterコンストラクタ.
        /// </summary>
        public ADVCommandCreater()
        {
        }

        /// <summary>
        /// 生成
        /// </summary>
        /// <returns>コルーチン</returns>
        /// <param name="stringargument">文字列引数.</param>
        /// <param name="resourceManager">リソースマネージャ</param>
        /// <param name="objectManager">オブジェクトマネージャ</param>
        /// <param name="corutineManager">コルーチンマネージャー</param>
        public IEnumerator create(string[] stringargument, ADVResourceManager resourceManager, ADVObjectManager objectManager, ADVCorutineManager corutineManager)
        {
            // Reset for every command so that the previous command's report cannot end this wait
            // early.
            synchronism = true;
            isSetting = false;
            GameObject instance = new GameObject(ADV_COMMAND_STRING + stringargument[0]);
            // The component type is looked up by name at runtime, so the first argument must match
            // a command class name exactly.
            instance.AddComponent(ADV_COMMAND_STRING + stringargument[0]);
            instance.transform.parent = gameObject.transform;

            ADVCommandArgumentObject argument = new ADVCommandArgumentObject(stringargument, resourceManager, objectManager, corutineManager, gameObject);
            if (isReplacement)
            {
                argument.setStringReplacement(stringReplacement);
            }

            // SendMessage runs baseSetting immediately, and that normally reports back through
            // setSynchronism before this returns. If setting() throws first, isSetting stays false
            // and wait() keeps yielding.
            instance.SendMessage("baseSetting", argument);
            yield return StartCoroutine(wait());
        }

        /// <summary>
        /// 同期
        /// </summary>
        /// <value>The synchronism.</value>
        public bool isSynchronism
        {
            get
            {
                return synchronism;
            }
        }

        /// <summary>
        /// 入れ替え文字列設定
        /// </summary>
        /// <param name="stringReplacement">入れ替え文字列</param>
        public void setStringReplacement(string stringReplacement)
        {
            this.stringReplacement = stringReplacement;
            this.isReplacement = true;
        }

        /// <summary>
        /// 入れ替え文字列Clear
        /// </summary>
        public void stringReplacementClear()
        {
            stringReplacement = string.Empty;
            isReplacement = false;
        }

        /// <summary>
        /// 同期設定SET
        /// </summary>
        /// <param name="flag">同期フラグ</param>
        private void setSynchronism(bool flag)
        {
            // Reached only through SendMessage from endSetting.
            this.synchronism = flag;
            isSetting = true;
        }

        /// <summary>
        /// 終了待ち
        /// </summary>
        /// <returns>コルーチン制御用</returns>
        private IEnumerator wait()
        {
            // The do-while form always yields one frame before the first check.
            do
            {
                yield return null;
            }
            while (!isSetting);
        }
    }
}
