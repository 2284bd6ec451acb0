/*
 * Draws a character image at the TARGET slot. The ID argument is resolved to a character resource
 * name, the LAYER argument is offset by 5, and both are passed to CharacterManager.characterDraw
 * with the DURATION. When SYNCHRONIZED is true, finish is passed as the callback and the command
 * stays running until it fires. Otherwise no callback is passed and running() stops the command at
 * once.
 */
namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// キャラ描画指示コマンド.
    /// </summary>
    public class ADVCommandCharacterDraw : ADVCommandRunnable
    {
        /// <summary>
        /// Set from SYNCHRONIZED and forced false when there is no CharacterManager; running()
        /// reads it to decide whether to stop immediately.
        /// </summary>
        private bool isSynchronize;

        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum Type
        {
            /// <summary>対象</summary>
            TARGET = 1,
            /// <summary>ID</summary>
            ID,
            /// <summary>レイヤー</summary>
            LAYER,
            /// <summary>演出</summary>
            DURATION,
            /// <summary>同期設定</summary>
            SYNCHRONIZED
        }

        /// <summary>
        /// ADVCommandCharacterDrawコンストラクタ.
        /// </summary>
        public ADVCommandCharacterDraw()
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
            isSynchronize = bool.Parse(argument[(int)Type.SYNCHRONIZED]);
            float time = float.Parse(argument[(int)Type.DURATION]); //The time to display the character
            // Without a CharacterManager nothing is drawn, and the command reports false so it is
            // treated as non-synchronous.
            if (objectManager.CharacterManager == null)
            {
                isSynchronize = false;
                return false;
            }

            // Script layers are shifted by 5, e.g. LAYER 2 is drawn on layer 7.
            objectManager.CharacterManager.characterDraw(
                int.Parse(argument[(int)Type.TARGET]),
                resourceManager.getResourceName(ADVDefine.ResourceType.CHARACTER, int.Parse(argument[(int)Type.ID])),
                int.Parse(argument[(int)Type.LAYER]) + 5, time, isSynchronize ? new EventDelegate.Callback(finish) : null);
            return isSynchronize;
        }

        /// <summary>
        /// コルーチン描画実行
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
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
