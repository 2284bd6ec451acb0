/*
 * Holds the text helper that message commands use to put a replacement string in place of each
 * "[@name]" token. The scan copies the text one character at a time into a StringBuilder.
 */
namespace ADVEngine
{
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// ユーティリティクラス
    /// </summary>
    public class ADVUtility
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ADVEngine.ADVUtility"/> class.
        /// </summary>
        public ADVUtility()
        {
        }

        /// <summary>
        /// 値の置換
        /// </summary>
        /// <returns>置換した文字列.</returns>
        /// <param name="targetString">Text.</param>
        /// <param name="changeString">Change string.</param>
        public static string substitutionText(string targetString, string changeString)
        {
            StringBuilder buf = new StringBuilder();
            Regex regex = new Regex("^\\[[0-9A-F]{6}\\]$");

            // Trace with changeString "Ken" and "A[@name]B": i=0 copies A. At i=1 the token
            // matches, "Ken" is appended and i becomes 8. B is copied at i=8, giving "AKenB".
            for (int i = 0; i < targetString.Length; i++)
            {
                string s = targetString.Substring(i, 1);
                if (s == "[")
                {
                    s = targetString.Substring(i + 1, 1);
                    if (s == "@")
                    {
                        // This checks that the full token fits before taking the substring; "[@"
                        // with other text after it is copied as it stands.
                        if (i + "[@name]".Length <= targetString.Length)
                        {
                            s = targetString.Substring(i, "[@name]".Length);
                            if (s == "[@name]")
                            {
                                buf.Append(changeString);
                                i = i + "[@name]".Length;
                            }
                        }

                        // A token at the very end leaves i equal to the length, so the loop exits
                        // before indexing past the string.
                        if (i >= targetString.Length)
                        {
                            break;
                        }
                    }
                }

                buf.Append(targetString.Substring(i, 1));
            }

            return buf.ToString();
        }
    }
}
