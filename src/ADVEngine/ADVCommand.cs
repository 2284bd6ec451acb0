/*
 * Holds the ADV script format's command and resource name constants, the COMMAND_LIST of names a
 * script line may begin with, and the comma splitter used for both script lines and resource
 * entries. ADVManager copies COMMAND_LIST into a list and rejects any command line whose first
 * field is not found in it. Because that check is a Contains lookup, names listed twice, such as
 * BackGroundDraw and ScreenEffect, behave the same as names listed once. Only the string values
 * take part in the check, so the constants and the list entries must spell a command identically.
 */
namespace ADVEngine
{
    /// <summary>
    /// ADVコマンド.
    /// </summary>
    public class ADVCommand
    {
        /// <summary>キャラ描画リソース</summary>
        public const string RESOURCE_CHARACTER = "ResourceCharacter";
        /// <summary>BG描画リソース</summary>
        public const string RESOURCE_BG = "ResourceBG";
        /// <summary>SE再生リソース</summary>
        public const string RESOURCE_SE = "ResourceSE";
        /// <summary>ボイス再生リソース</summary>
        public const string RESOURCE_VOICE = "ResourceVoice";
        /// <summary>BGM再生リソース</summary>
        public const string RESOURCE_BGM = "ResourceBGM";
        /// <summary>画像挿入リソース</summary>
        public const string RESOURCE_GRAPHICS = "ResourceGraphics";

        /// <summary>キャラ描画指示</summary>
        public const string CHARACTER_DRAW = "CharacterDraw";
        /// <summary>キャラ並びフォーカス指示</summary>
        public const string CHARACTER_LIGHT = "CharacterLight";
        /// <summary>キャラ並び弱調指示</summary>
        public const string CHARACTER_GRAYOUT = "CharacterGrayOut";
        /// <summary>キャラ並びバネ演出指示</summary>
        public const string CHARACTER_SPRING = "CharacterSpring";

        /// <summary>メッセージ描画指示</summary>
        public const string MESSAGE_DRAW = "MessageDraw";
        /// <summary>メッセージ描画クリア指示</summary>
        public const string MESSAGE_CLEAR = "MessageClear";
        /// <summary>メッセージ名描画指示</summary>
        public const string MESSAGE_NAME_DRAW = "MessageNameDraw";
        /// <summary>メッセージ名描画クリア指示</summary>
        public const string MESSAGE_NAME_CLEAR = "MessageNameClear";

        /// <summary>BGM再生設定</summary>
        public const string PlayBGM = "PlayBGM";
        /// <summary>SE再生設定</summary>
        public const string PlaySE = "PlaySE";

        /// <summary>スクリプト読み込み開始</summary>
        public const string SCRIPT_START = "ScriptStart";
        /// <summary>スクリプト読み込み終了</summary>
        public const string SCRIPT_END = "ScriptEnd";

        /// <summary>シーンを切り替えなどにAniamtionを待つ指示</summary>
        public const string ANIMATION_WAIT = "AnimationWait";

        /// <summary>コマンド一覧</summary>
        public static readonly string[] COMMAND_LIST = new string[]{
            //メッセージ
            "MessageDraw",               //描画設定
            "MessageClear",              //描画クリア
            "MessageNameDraw",           //名前描画
            "MessageNameClear",          //名前クリア
            //キャラ(立ち絵)
            "CharacterDraw",             //キャラ描画
            "CharacterLight",            //キャラ並びフォーカス
            "CharacterFadeIn",           //キャラフェードイン
            "CharacterFadeOut",          //キャラフェードアウト
            "CharacterGrayOut",          //キャラ並び弱調
            "CharacterAction",           //キャラアクション
            "CharacterAdmission",        //キャラ入場
            "CharacterLeave",            //キャラ退場
            "RemoveAllCharacter",        //キャラクター全て削除
            //BGM
            "PlayBGM",      //BGM再生     
            "PauseBGM",     //BGM一時停止
            "ResumeBGM",    //BGM再開
            "StopBGM",      //BGM終了
            "SetBGMVolume", //音量の変更
            //SE
            "PlaySE",       //SE再生
            "StopAllSE",    //再生中のSE停止
            //ボイス
            "PlayVoice",       //ボイス再生
            "StopVoice",       //再生中のStoryVoice停止
            "StopAllSound",    //SE、ボイスすべて停止
            //感情表現
            "PlayEmote",            //感情表現を再生
            "StopEmote",            //感情表現を停止
            "StopAllEmote",         //感情表現を全て停止            
            //背景
            "BackGroundDraw",    //背景描画
            //演出
            "ScreenEffect",      //スクリーンエフェクト
            //シーン
            "AnimationWait",     //アニメーションウエイト指示
            //オーバーレイ
            "BackGroundDraw",    //背景またはベタ画像描画指示
            "ScreenEffect",      //スクリーンエフェクト指示
            "Wait",              //何かを待つ
            //Skip
            "OnSkip",            //スキップ許可　OnSkip
            "OffSkip",           //スキップ否許可　OffSkip
            //メッセージウインドウ
            "MessageWindowOpen",  // メッセージウインドウオープン
            "MessageWindowClose"  // メッセージウインドウクローズ
        };

        /// <summary>
        /// 文字列引数の分割.
        /// </summary>
        /// <param name="str">引数.</param>
        public static string[] stringPurser(string str)
        {
            // Splits on every comma with no quoting or escaping and keeps empty fields, so
            // "BackGroundDraw,2," gives ["BackGroundDraw", "2", ""] and message text that contains
            // a comma turns into extra fields. An empty input gives a one-element array holding an
            // empty string, and a null input throws a NullReferenceException. Callers read field 0
            // as the command name or resource key and the later fields by position.
            return str.Split(new char[] { ',' });
        }
    }
}
