namespace ADVEngine
{
    /// <summary>
    /// SE再生全部終了
    /// </summary>
    public class ADVCommandStopAllSE : ADVCommandRunnable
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
        /// ADVCommandStopAllSEコンストラクタ.
        /// </summary>
        public ADVCommandStopAllSE()
        {
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <param name="argument">文字列引数</param>
        /// <param name="resourceManager">リソースマネージャ</param>
        /// <param name="objectManager">オブジェクトマネージャ</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            float fade = float.Parse(argument[(int)ARGUMENT.FADE]);

            // Stops every SE with one fade time. Although it returns true, the base running() ends
            // the command without waiting for the fade.
            SingletonMonoBehaviour<SoundManager>.Instance.StopAllSE(fade);
            return true;
        }

    }
}
