using UnityEngine;
using System.Collections;

/// <summary>
/// This scene shows no story itself. Loading only picks which scene comes next.
/// </summary>
public class StoryScene : Scene
{
    /// <summary>
    /// 開始ストーリー表示GameObject
    /// </summary>
    [SerializeField]
    private GameObject startStroy;
    /// <summary>
    /// 終了ストーリー表示GameObject
    /// </summary>
    [SerializeField]
    private GameObject endStroy;
    /// <summary>
    /// 章名ラベル
    /// </summary>
    [SerializeField]
    private UILabel stageName;
    /// <summary>
    /// 開始ストーリーの文章
    /// </summary>
    [SerializeField]
    private UILabel startText;
    /// <summary>
    /// 開始ストーリーのキャラクター名
    /// </summary>
    [SerializeField]
    private UILabel startCardName;
    /// <summary>
    /// 終了ストーリーの文章
    /// </summary>
    [SerializeField]
    private UILabel endText;
    /// <summary>
    /// 終了ストーリーのキャラクター名
    /// </summary>
    [SerializeField]
    private UILabel endCardName;
    /// <summary>
    /// 開始ストーリー画像表示プレハブ
    /// </summary>
    [SerializeField]
    private CardTexture startCardTexture;
    /// <summary>
    /// 終了ストーリー画像表示プレハブ
    /// </summary>
    [SerializeField]
    private CardTexture endCardTexture;
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        // Both story views start hidden.
        startStroy.SetActive(false);
        endStroy.SetActive(false);
    }

    /// <summary>
    /// ロードコルーチン
    /// </summary>
    /// <returns>The coroutine.</returns>
    protected override IEnumerator LoadCoroutine()
    {
        // The next scene is decided as soon as loading starts.
        gotoNext();
        yield return null;
    }

    /// <summary>
    /// エンドコルーチン
    /// </summary>
    /// <returns>The coroutine.</returns>
    protected sealed override IEnumerator EndCoroutine()
    {
        // シーン遷移のためにフェードアウトする
        OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);
        // The scene switch waits until the fade-out has fully finished.
        yield return StartCoroutine(OverlayUIController.Instance.waitFade());
    }

    protected override void MovePlay()
    {
    }

    // resetコルーチン
    protected override IEnumerator ResetCoroutine()
    {
        return null;
    }

    /// <summary>
    /// 次のシーンに遷移
    /// </summary>
    public void gotoNext()
    {
        // Only the RESULT_STORY phase leads to "Result". Every other phase, including any new one,
        // goes back to "Stage".
        if (QuestManager.Instance.QuestPhasse == QuestManager.QUEST_PHASE.RESULT_STORY)
        {
			SceneManager.Instance.SetNextScene("Result");
		} else
        {
			SceneManager.Instance.SetNextScene("Stage");
		}
    }

}
