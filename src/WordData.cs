using System;

/**
 * @class   WordData
 * @brief   ワードリストの要素 
 */
[Serializable]
public class WordData  {

    /// <summary>
    /// Marked Serializable so Unity stores these public fields when the class is used as a field
    /// elsewhere.
    /// </summary>
    public      string  word;       /**< ワード */
    public      string  voicePath;  /**< 対応するボイスへのパス */
    public      int     index;      /**< ワードのINDEX */
}
