namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// キャラ並びフォーカス指示コマンド.
    /// </summary>
    public class ADVCommandCharacterLight : ADVCommandRunnable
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
        /// ADVCommandCharacterLightコンストラクタ.
        /// </summary>
        public ADVCommandCharacterLight()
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
            // Unlike the gray-out command, this assumes CharacterManager is present.
            objectManager.CharacterManager.characterLight(int.Parse(argument[(int)Type.TARGET]));

            return false;
        }

        /// <summary>
        /// コルーチン実行
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            // The base running() clears the running flag straight away, so this command never
            // waits.
            return base.running();
        }
    }
}
