/*
 * Fades out the story voice named by resource ID. It resolves the name and starts the fade-out in
 * setting(), reports synchronous, and stops the command on the first pass of running().
 */
namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// ストップボイス指示コマンド
    /// </summary>
    public class ADVCommandStopVoice : ADVCommandRunnable
    {

        public string resourceName;
        public float volume;
        public float fade;

        /// <summary>
        /// 引数設定
        /// </summary>
        private enum ARGUMENT
        {
            /// <summary>リソース</summary>
            ID = 1,
            /// <summary>フェード時間</summary>
            FADE,
        }

        /// <summary>
        /// ADVCommandStopVoiceコンストラクタ.
        /// </summary>
        public ADVCommandStopVoice()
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
            int index = int.Parse(argument[(int)ARGUMENT.ID]);
            this.resourceName = resourceManager.getResourceName(ADVDefine.ResourceType.VOICE, index);
            this.fade = float.Parse(argument[(int)ARGUMENT.FADE]);

            // The fade-out starts during setup, before running() begins.
            SingletonMonoBehaviour<SoundManager>.Instance.FadeOutStoryVoice(resourceName, fade);
            return true;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            // Nothing is awaited, so the command ends right after the fade is started.
            stop();
            yield break;
        }
    }
}
