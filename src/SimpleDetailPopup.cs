/*
 * A detail popup whose labels are all optional: each text property does nothing when its label is
 * unassigned and reads as empty, so one class can serve both card and item popups with different
 * label sets. updateView shows either the trade control or the close control.
 */
using UnityEngine;

public class SimpleDetailPopup : IPopupBase
{
    [SerializeField]
    private UISprite    icon;

    [SerializeField]
    private UILabel     lv;

    [SerializeField]
    private UILabel     hp;

    [SerializeField]
    private UILabel     attack;

    [SerializeField]
    private UILabel     recovery;

    [SerializeField]
    private UILabel     leaderSkillName;

    [SerializeField]
    private UILabel     leaderSkillExplanation;

    [SerializeField]
    private UILabel     skillName;

    [SerializeField]
    private UILabel     skillExplanation;

    [SerializeField]
    private GameObject  tradeObject;

    [SerializeField]
    private GameObject  closeObject;

    /// <summary>
    /// Returned without a null check, unlike the text properties; callers set its atlas and sprite
    /// name directly.
    /// </summary>
    public UISprite Icon
    {
        get
        {
            return icon;
        }
    }

    public string Lv
    {
        get
        {
            return lv != null ? lv.text : string.Empty;
        }
        set
        {
            if(lv != null)
            {
                lv.text = value;
            }
        }
    }

    public string Hp
    {
        get
        {
            return hp != null ? hp.text : string.Empty;
        }
        set
        {
            if(hp != null)
            {
                hp.text = value;
            }
        }
    }

    public string Attack
    {
        get
        {
            return attack != null ? attack.text : string.Empty;
        }
        set
        {
            if(attack != null)
            {
                attack.text = value;
            }
        }
    }

    public string Recovery
    {
        get
        {
            return recovery != null ? recovery.text : string.Empty;
        }
        set
        {
            if(recovery != null)
            {
                recovery.text = value;
            }
        }
    }

    public string LeaderSkillName
    {
        get
        {
            return leaderSkillName != null ? leaderSkillName.text : string.Empty;
        }
        set
        {
            if(leaderSkillName != null)
            {
                leaderSkillName.text = value;
            }
        }
    }

    public string LeaderSkillExplanation
    {
        get
        {
            return leaderSkillExplanation != null ? leaderSkillExplanation.text : string.Empty;
        }
        set
        {
            if(leaderSkillExplanation != null)
            {
                leaderSkillExplanation.text = value;
            }
        }
    }

    public string SkillName
    {
        get
        {
            return skillName != null ? skillName.text : string.Empty;
        }
        set
        {
            if(skillName != null)
            {
                skillName.text = value;
            }
        }
    }

    public string SkillExplanation
    {
        get
        {
            return skillExplanation != null ? skillExplanation.text : string.Empty;
        }
        set
        {
            if(skillExplanation != null)
            {
                skillExplanation.text = value;
            }
        }
    }

    /// <summary>
    /// Exactly one of the two controls is active: the trade control when isTrade is true, the close
    /// control otherwise.
    /// </summary>
    public virtual void updateView(bool isTrade)
    {
        if(tradeObject != null)
        {
            tradeObject.SetActive(isTrade);
        }
        if(closeObject != null)
        {
            closeObject.SetActive(!isTrade);
        }
    }
}
