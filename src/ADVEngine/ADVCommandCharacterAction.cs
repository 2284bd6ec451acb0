/*
 * Runs one character move command. It parses the target position, the move type and the duration
 * from the command's fields, then starts the move through the character manager's
 * emotionalRendition. finishCallBack stops the command once the move has ended.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ADVEngine
{
    /// <summary>
    /// キャラクターの感情を引数に司令を与えるコマンド
    /// 動作内容はEmotionalRenditionクラスをご参考に
    /// </summary>
    public class ADVCommandCharacterAction : ADVCommandRunnable
    {
        enum ARGUMENT
        {
            /// <summary>
            /// Indexes into the argument array; they start at 1 because field 0 holds the command
            /// name.
            /// </summary>
            TARGET = 1,
            TYPE,
            DURATION,
            SYNCHRONIZED //演出が終わるまでシナリオの続きが読まれるか否か
        }

        bool isRun;

        /// <summary>
        /// If no character stands at target, nothing starts and isRun stays false, so running stops
        /// the command at once.
        /// </summary>
        protected override bool setting(string[] argument, ADVResourceManager resouceManager, ADVObjectManager objectManager)
        {
            int target = int.Parse(argument[(int)ARGUMENT.TARGET]);
            int type = int.Parse(argument[(int)ARGUMENT.TYPE]);
            float duration = float.Parse(argument[(int)ARGUMENT.DURATION]);
            if (!objectManager.CharacterManager.emotionalRendition(type, target, finishCallBack, duration))
            {
                isRun = false;
                return false;
            }
            isRun = true;
            return bool.Parse(argument[(int)ARGUMENT.SYNCHRONIZED]);
        }

        public override IEnumerator running()
        {
            if (!isRun)
            {
                stop();
            }
            yield break;
        }
        public void finishCallBack()
        {
            stop();
        }


    }
}
