namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// プレイSE指示コマンド
    /// </summary>
    public class ADVCommandPlaySE : ADVCommandRunnable
    {

        public string resourceName;
        public float volume;
        public float fade;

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

        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVCommandPlaySE"/> class.
        /// </summary>
        public ADVCommandPlaySE()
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
            this.resourceName = resourceManager.getResourceName(ADVDefine.ResourceType.SE, index);
            // The script volume is halved, so 0.8 becomes 0.4.
            this.volume = float.Parse(argument[(int)TYPE.VOLUME]) * 0.5f;
            this.fade = float.Parse(argument[(int)TYPE.FADE]);
            return true;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            // The sound coroutine runs on this component, so it lives only as long as this command
            // object. The command ends without waiting for the sound.
            StartCoroutine(SingletonMonoBehaviour<SoundManager>.Instance.PlaySEByAssetBundle(resourceName, volume, fade, false));
            stop();
            yield break;
        }
    }
}
