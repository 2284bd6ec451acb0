namespace ADVEngine
{
    /// <summary>
    /// キャラクター全て削除コマンド
    /// </summary>
    public class ADVCommandRemoveAllCharacter : ADVCommandRunnable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVCommandRemoveAllCharacter"/> class.
        /// </summary>
        public ADVCommandRemoveAllCharacter()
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
            // There is no null check on CharacterManager. Returning false with no running()
            // override ends the command at once.
            objectManager.CharacterManager.removeAllCharacter();
            return false;
        }
    }
}
