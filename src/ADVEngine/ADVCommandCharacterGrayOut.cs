/*
 * Grays out the character at the TARGET slot through CharacterManager.characterGrayOut, skipping
 * the call when no CharacterManager exists. It always returns false and keeps the base running(),
 * which clears the running flag at once, so the script never waits on it.
 */
namespace ADVEngine
{
    /// <summary>
    /// キャラ並びグレーアウト
    /// </summary>
    public class ADVCommandCharacterGrayOut : ADVCommandRunnable
    {
        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum Type
        {
            /// <summary>対象</summary>
            TARGET = 1
        }

        /// <summary>
        /// ADVCommandCharacterGrayOutコンストラクタ.
        /// </summary>
        public ADVCommandCharacterGrayOut()
        {
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <param name="argument">引数</param>
        /// <param name="resourceManager">リソースマネージャ</param>
        /// <param name="objectManager">オブジェクトマネージャ</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            if (objectManager.CharacterManager != null)
            {
                objectManager.CharacterManager.characterGrayOut(int.Parse(argument[(int)Type.TARGET]));
            }

            return false;
        }
    }
}
