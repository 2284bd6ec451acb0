namespace ADVEngine
{
    /// <summary>
    /// ストップBGM指示コマンド
    /// </summary>
    public class ADVCommandStopBGM : ADVCommandRunnable
    {
        /// <summary>
        /// 引数設定
        /// </summary>
        private enum ARGUMENT
        {
            /// <summary>フェード時間</summary>
            FADE = 1
        }

        /// <summary>
        /// ADVCommandStopBGMコンストラクタ.
        /// </summary>
        public ADVCommandStopBGM()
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
            float fade = float.Parse(argument[(int)ARGUMENT.FADE]);
            // Fades out the name ADVCommandPlayBGM recorded. currentBGM is not cleared, so a later
            // resume or volume change still targets it.
            SingletonMonoBehaviour<SoundManager>.Instance.FadeOutBGM(ADVCommandPlayBGM.currentBGM, fade);

            return true;
        }
    }
}
