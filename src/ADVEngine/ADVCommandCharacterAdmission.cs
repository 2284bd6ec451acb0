/*
 * Starts a character's entrance for one script line. setting() turns the TYPE argument into a move
 * animation for CharacterManager.characterAdmission and a side-dependent effect for
 * emotionalRendition, and starts whichever of the two apply with the same finish callback. An
 * unknown TYPE, or any start that returns false, clears isRun so that running() ends the command
 * at once. Otherwise the command stays running until finishCallBack is invoked. setting() returns
 * the SYNC argument, not the outcome of the starts.
 */
namespace ADVEngine
{
    using System.Collections;

    /// <summary>
    /// キャラ入場指示コマンド.
    /// </summary>
    public class ADVCommandCharacterAdmission : ADVCommandRunnable
    {
        /// <summary>
        /// 引数設定
        /// </summary>
        private enum ARGUMENT
        {
            /// <summary>対象</summary>
            TARGET = 1,
            /// <summary>タイプ</summary>
            TYPE,
            /// <summary>演出</summary>
            DURATION,
            /// <summary>同期設定</summary>
            SYNC
        }

        /// <summary>
        /// アニメーションの種類
        /// </summary>
        private enum ANIMATION_TYPE
        {
            LEFT_SLIDE = 0,      //左からスライド
            RIGHT_SLIDE,         //右からスライド
            LEFT_PARABOLIC,      //左からパラボリック
            RIGHT_PARABOLIC,     //右からパラボリック
            LEFT_WALK,           //左から出現
            RIGHT_WALK,          //右から出現
            VERTICAL,            //上から出現
        }

        /// <summary>起動フラグ</summary>
        private bool isRun = true;

        /// <summary>
        /// ADVCommandCharacterAdmissionコンストラクタ.
        /// </summary>
        public ADVCommandCharacterAdmission()
        {
        }

        /// <summary>
        /// 設定
        /// </summary>
        /// <returns>同期設定</returns>
        /// <param name="argument">文字列引数</param>
        /// <param name="resouceManager">リソースマネージャー</param>
        /// <param name="objectManager">オブジェクトマネージャー</param>
        protected override bool setting(string[] argument, ADVResourceManager resouceManager, ADVObjectManager objectManager)
        {
            // Arguments start at index 1 because index 0 holds the command name that
            // ADVCommandCreater used to pick this class.
            ANIMATION_TYPE type = (ANIMATION_TYPE)int.Parse(argument[(int)ARGUMENT.TYPE]); //How does the character enter the stage
            // The effect defaults to 7 for the left-hand types; the right-hand cases switch it to
            // 9, and VERTICAL and unknown types disable it with -1.
            int emotionAnimType = 7;
            int animType = 0;

            int position = int.Parse(argument[(int)ARGUMENT.TARGET]);
            float duration = float.Parse(argument[(int)ARGUMENT.DURATION]);

            // Worked mapping: TYPE 0 (LEFT_SLIDE) gives animType -1 and effect 7, so only the
            // effect runs. TYPE 3 (RIGHT_PARABOLIC) gives 0 and 9, so both run. TYPE 6 (VERTICAL)
            // gives 2 and -1, so only the move runs.
            switch (type)
            {
                case ANIMATION_TYPE.LEFT_SLIDE:
                    animType = -1;
                    break;

                case ANIMATION_TYPE.LEFT_PARABOLIC:
                    animType = 0;
                    break;

                case ANIMATION_TYPE.LEFT_WALK:
                    animType = 1;
                    break;

                case ANIMATION_TYPE.RIGHT_SLIDE:
                    animType = -1;
                    emotionAnimType = 9;
                    break;

                case ANIMATION_TYPE.RIGHT_PARABOLIC:
                    animType = 0;
                    emotionAnimType = 9;
                    break;

                case ANIMATION_TYPE.RIGHT_WALK:
                    animType = 1;
                    emotionAnimType = 9;
                    break;

                case ANIMATION_TYPE.VERTICAL:
                    emotionAnimType = -1;
                    animType = 2;
                    break;

                default:
                    emotionAnimType = -1;
                    // A TYPE outside 0 to 6 drops the effect and marks the command to be stopped
                    // as soon as running() starts.
                    isRun = false;
                    break;
            }

            // A negative animType leaves the slide types to the effect alone. A false return from
            // the manager marks the command so that running() stops it instead of waiting on
            // finishCallBack.
            if (animType >= 0 && !objectManager.CharacterManager.characterAdmission(animType, position, new EventDelegate.Callback(finishCallBack), duration))
            {
                isRun = false;
            }

            // Only positive effect ids are started. This call gets the same callback as the move,
            // so whichever finishes first stops the command.
            if (emotionAnimType > 0
                && !objectManager.CharacterManager.emotionalRendition(emotionAnimType, position, new EventDelegate.Callback(finishCallBack), duration))
            {
                isRun = false;
            }

            // Returned even when a start failed; it reaches ADVCommandCreater through endSetting
            // as the synchronism flag.
            return bool.Parse(argument[(int)ARGUMENT.SYNC]);
        }

        /// <summary>
        /// Runnings this instance.
        /// </summary>
        /// <returns>The コルーチン.</returns>
        public override IEnumerator running()
        {
            // Stops at once only when setup failed; otherwise the coroutine ends but isRunning
            // stays true until finishCallBack runs.
            if (!isRun)
            {
                stop();
            }

            yield break;
        }

        /// <summary>
        /// Completion callback for both manager calls; a second call only clears the
        /// already-cleared flag again.
        /// </summary>
        public void finishCallBack()
        {
            stop();
        }
    }
}
