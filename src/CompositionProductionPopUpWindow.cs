/*
 * Fills the pop-up's name, experience and level texts. SetParameter writes nothing unless all
 * three labels are assigned.
 */
using UnityEngine;

public class CompositionProductionPopUpWindow : MonoBehaviour {
    public UILabel      nameText;   //名前テキスト
    public UILabel      expText;    //EXPテキスト
    public UILabel      levelText;  //Levelテキスト

    TweenScale  tween   = null;     //拡大するやつ

    void Start()
    {

    }
    void Awake()
    {
        tween = this.gameObject.GetComponent<TweenScale>();
    }

    public void SetParameter(string _name, uint _exp, uint  _level)
    {
        if (nameText != null && expText != null && levelText != null)
        {
            nameText.text = _name + "は";
            expText.text = "EXPを" + _exp.ToString() + "獲得した！";
            // _level is unsigned, so this branch runs only for 0, and then the level line is left
            // empty.
            if (_level <= 0)
            {
                expText.text = "EXPを" + _exp.ToString() + "獲得した！";
                levelText.text = "";
            }
            else
                levelText.text = "LVが" + _level.ToString() + "上昇した！";
        }
    }

}
