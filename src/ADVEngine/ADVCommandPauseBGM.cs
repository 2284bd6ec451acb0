namespace ADVEngine
{
    /// <summary>
    /// ポーズBGM指示コマンド
    /// </summary>
    public class ADVCommandPauseBGM : ADVCommandRunnable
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
        /// ADVCommandPauseBGMコンストラクタ.
        /// </summary>
        public ADVCommandPauseBGM()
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

            // Pauses the name ADVCommandPlayBGM last recorded, which is null before any PlayBGM.
            // With no running() override, the base version ends the command at once even though
            // setting returns true.
            SingletonMonoBehaviour<SoundManager>.Instance.PauseBGM(ADVCommandPlayBGM.currentBGM, fade);
            return true;
        }
    }
}
