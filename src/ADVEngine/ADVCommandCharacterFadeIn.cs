namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// キャラフェード描画指示コマンド.
    /// </summary>
    public class ADVCommandCharacterFadeIn : ADVCommandRunnable
    {
        /// <summary>
        /// Decides both the value setting returns and whether characterFade gets a callback.
        /// </summary>
        private bool isSynchronize;

        /// <summary>
        /// タイプ定義
        /// </summary>
        private enum Type
        {
            /// <summary>対象</summary>
            TARGET = 1,
            /// <summary>演出</summary>
            DURATION,
            /// <summary>同期設定</summary>
            SYNCHRONIZED
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVCommandCharacterFadeIn"/> class.
        /// </summary>
        public ADVCommandCharacterFadeIn()
        {
        }

        /// <summary>
        /// initialized this instance.
        /// </summary>
        /// <param name="argument">The 文字列引数.</param>
        /// <param name="resourceManager">The リソースマネージャー.</param>
        /// <param name="objectManager">The オブジェクトマネージャー.</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            // Parsed before the null check, so malformed fields throw even without a character
            // manager.
            isSynchronize = bool.Parse(argument[(int)Type.SYNCHRONIZED]);
            float time = float.Parse(argument[(int)Type.DURATION]); //The time to display the character
            if (objectManager.CharacterManager == null)
            {
                isSynchronize = false;
                return false;
            }

            // true selects fade-in. ADVCommandCharacterFadeOut passes false to the same method.
            objectManager.CharacterManager.characterFade(
                int.Parse(argument[(int)Type.TARGET]),
                true, time, isSynchronize ? new EventDelegate.Callback(finish) : null);

            return isSynchronize;
        }

        /// <summary>
        /// コルーチン描画実行
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            // Without sync there is no callback, so the command must stop here or it would stay
            // running.
            if (!isSynchronize)
            {
                stop();
            }

            yield break;
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void finish()
        {
            stop();
        }
    }
}
