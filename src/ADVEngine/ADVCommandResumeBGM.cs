/*
 * Resumes the track named by ADVCommandPlayBGM.currentBGM with a new volume and fade time. It
 * works entirely in setting(), returns true, and keeps the base running(), which clears the
 * running flag at once.
 */
namespace ADVEngine
{
    /// <summary>
    /// リジュームBGM指示コマンド
    /// </summary>
    public class ADVCommandResumeBGM : ADVCommandRunnable
    {
        /// <summary>
        /// 引数設定
        /// </summary>
        private enum ARGUMENT
        {
            /// <summary>音量</summary>
            VOLUME = 1,
            /// <summary>フェード時間</summary>
            FADE,
        }

        /// <summary>
        /// ADVCommandResumeBGMコンストラクタ.
        /// </summary>
        public ADVCommandResumeBGM()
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
            // This uses the same 0.25 factor as ADVCommandPlayBGM, so a script volume of 4 resumes
            // at 1.0.
            float volume = float.Parse(argument[(int)ARGUMENT.VOLUME]) * 0.25f;
            SingletonMonoBehaviour<SoundManager>.Instance.ResumeBGM(ADVCommandPlayBGM.currentBGM, volume, fade);
            return true;
        }
    }
}
