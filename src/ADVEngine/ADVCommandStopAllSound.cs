namespace ADVEngine
{
    /// <summary>
    /// サウンド再生全部終了
    /// </summary>
    public class ADVCommandStopAllSound : ADVCommandRunnable
    {
        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum ARGUMENT
        {
            /// <summary>フェード時間</summary>
            FADE = 1
        }

        /// <summary>
        /// ADVCommandStopAllSoundコンストラクタ.
        /// </summary>
        public ADVCommandStopAllSound()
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
            float fade = float.Parse(argument[(int)ARGUMENT.FADE]);

            // Stops all sound with one fade time. Although it returns true, the base running()
            // ends the command without waiting for the fade.
            SingletonMonoBehaviour<SoundManager>.Instance.StopAllSound(fade);
            return true;
        }

    }
}
