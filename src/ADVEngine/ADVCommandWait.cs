namespace ADVEngine
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// ウエイトコマンド
    /// </summary>
    public class ADVCommandWait : ADVCommandRunnable
    {
        /// <summary>
        /// 文字列引数、タイプ定義
        /// </summary>
        private enum ArgumentType
        {
            TIME = 1
        }

        /// <summary>ウエイト時間</summary>
        private float waitTime;

        /// <summary>
        /// ADVCommandWaitコンストラクタ.
        /// </summary>
        public ADVCommandWait()
        {
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <returns>同期設定</returns>
        /// <param name="argument">引数</param>
        /// <param name="resourceManager">リソースマネージャ</param>
        /// <param name="objectManager">オブジェクトマネージャ</param>
        protected override bool setting(string[] argument, ADVResourceManager resourceManager, ADVObjectManager objectManager)
        {
            // The time is in seconds. The command returns sync and stays running until the wait
            // ends.
            waitTime = float.Parse(argument[(int)ArgumentType.TIME]);
            return true;
        }

        /// <summary>
        /// コルーチン
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator running()
        {
            // WaitForSeconds follows Time.timeScale, so the wait stretches or shrinks with it.
            yield return new WaitForSeconds(waitTime);
            stop();
        }
    }
}
