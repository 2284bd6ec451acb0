namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// プレイボイス指示コマンド
    /// </summary>
    public class ADVCommandPlayVoice : ADVCommandRunnable
    {

        public string resourceName;
        public float volume;
        public int fade;

        /// <summary>
        /// 引数設定
        /// </summary>
        private enum ARGUMENT
        {
            /// <summary>リソース</summary>
            RESOURCE = 1,
            /// <summary>音量</summary>
            VOLUME,
            /// <summary>フェード時間</summary>
            FADE
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVCommandPlayVoice"/> class.
        /// </summary>
        public ADVCommandPlayVoice()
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
            int index = int.Parse(argument[(int)ARGUMENT.RESOURCE]);
            this.resourceName = resourceManager.getResourceName(ADVDefine.ResourceType.VOICE, index);
            // The volume is halved as for SE, so 1.0 becomes 0.5.
            this.volume = float.Parse(argument[(int)ARGUMENT.VOLUME]) * 0.5f;
            // FADE is parsed as an integer, so a value like 0.5 throws here, unlike the float
            // fades of the other sound commands.
            this.fade = int.Parse(argument[(int)ARGUMENT.FADE]);

            // The voice starts during setting; running() only ends the command.
            SingletonMonoBehaviour<SoundManager>.Instance.PlayStoryVoice(resourceName, volume, fade);
            return true;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            stop();
            yield break;
        }
    }
}
