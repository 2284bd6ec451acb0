/*
 * Exposes the heights and transforms of the tutorial battle's field, player, puzzle and HP bar
 * widgets, plus three arrow objects, for tutorial code to position guides against.
 */
using UnityEngine;

public class TutorialBattleSupportObject : MonoBehaviour {

    [SerializeField]
    private UIWidget fieldBG;
    [SerializeField]
    private UIWidget playerBG;
    [SerializeField]
    private UIWidget puzzleBG;
    [SerializeField]
    private UIWidget PlayerHpBar;

   

    /// <summary>
    /// 矢印ナビ
    /// </summary>
    [SerializeField]
    private GameObject arrowTime;
    [SerializeField]
    private GameObject arrowPuzzle;
    [SerializeField]
    private GameObject arrowHp;

    // 情報取得
    public int FieldBGHeight {
        get { return fieldBG.height; }
    }
    public Transform FieldBGTransform {
        get { return fieldBG.transform; }
    }

    public int PlayerBGHeight {
        get { return playerBG.height; }
    }
    public Transform PlayerBGTransform {
        get { return playerBG.transform; }
    }

    public int PlayerHPBarHeight {
        get { return PlayerHpBar.height; }
    }
    public Transform PlayerHpBarTransform {
        get { return PlayerHpBar.transform; }
    }

    public int PuzzleBGHeight {
        get { return puzzleBG.height; }
    }
    public Transform PuzzleBGTransform {
        get { return puzzleBG.transform; }
    }

    public int AllHeight {
        // Sums only the puzzle, player and field heights, leaving out the HP bar; for example, 400
        // + 120 + 300 gives 820.
        get { return PuzzleBGHeight + PlayerBGHeight + FieldBGHeight; }
    }

    /// <summary>
    /// 矢印ナビ
    /// </summary>
    public GameObject ArrowPuzzle {
        get { return arrowPuzzle; }
    }

    public GameObject ArrowHp {
        get { return arrowHp; }
    }

    public GameObject ArrowTime {
        get { return arrowTime; }
    }
}
