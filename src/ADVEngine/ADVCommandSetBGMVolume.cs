/*
 * Changes the volume of the track named by ADVCommandPlayBGM.currentBGM. It works entirely in
 * setting(), returns true, and keeps the base running(), which clears the running flag at once.
 */
namespace ADVEngine
{
    /// <summary>
    /// セットBGMボリューム指示コマンド
    /// </summary>
    public class ADVCommandSetBGMVolume : ADVCommandRunnable
    {
        /// <summary>
        /// 引数設定
        /// </summary>
        private enum ARGUMENT
        {
            /// <summary>音量</summary>
            VOLUME = 1
        }

        /// <summary>
        /// ADVCommandSetBGMVolumeコンストラクタ.
        /// </summary>
        public ADVCommandSetBGMVolume()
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
            // The 0.25 factor matches ADVCommandPlayBGM, e.g. a script volume of 4 sets 1.0.
            float volume = float.Parse(argument[(int)ARGUMENT.VOLUME]) * 0.25f;

            SingletonMonoBehaviour<SoundManager>.Instance.SetBGMVolume(ADVCommandPlayBGM.currentBGM, volume);
            return true;
        }
    }
}
