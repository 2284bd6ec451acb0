/*
 * Plays background music chosen by resource index. setting() resolves the name, scales the volume
 * and records the name in the static currentBGM. running() starts playback and stops the command
 * in the same pass. The pause, resume, volume and stop BGM commands act on whatever currentBGM
 * holds.
 */
namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// プレイBGM指示コマンド
    /// </summary>
    public class ADVCommandPlayBGM : ADVCommandRunnable
    {
        /// <summary>
        /// Shared by all instances; it is null until the first PlayBGM setup runs.
        /// </summary>
        public static string currentBGM;

        /// <summary>
        /// 引数設定
        /// </summary>
        private enum TYPE
        {
            /// <summary>リソース</summary>
            RESOURCE = 1,
            /// <summary>音量</summary>
            VOLUME,
            /// <summary>フェード時間</summary>
            FADE
        }

        public string resourceName;
        public float volume;
        public float fade;

        /// <summary>
        /// ADVCommandPlayBGMコンストラクタ.
        /// </summary>
        public ADVCommandPlayBGM()
        {
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <returns>同期設定</returns>
        /// <param name="argument">文字列引数</param>
        /// <param name="resourceManager">リソースマネージャー</param>
        /// <param name="objectManager">オブジェクトマネージャー</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            int index = int.Parse(argument[(int)TYPE.RESOURCE]);
            // Recorded during setup, before playback begins in running().
            currentBGM = this.resourceName = resourceManager.getResourceName(ADVDefine.ResourceType.BGM, index);
            // Script volumes are quartered, e.g. 2 becomes 0.5; the resume and set-volume commands
            // use the same factor.
            this.volume = float.Parse(argument[(int)TYPE.VOLUME]) * 0.25f;
            this.fade = float.Parse(argument[(int)TYPE.FADE]);
            return true;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(resourceName, volume, fade, true, 0.0f);
            stop();
            yield break;
        }
    }
}
