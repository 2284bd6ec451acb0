/*
 * Shows a card's level, HP, attack and recovery before and after composition from
 * CompositionData.s_CompositionResultData, with an arrow sprite per stat for the direction of
 * change and the new limit break count.
 */
using UnityEngine;
using System.Collections;

public class CompositionResultParamaterWindow : MonoBehaviour
{


    public CardTexture characterIcon;

    public UILabel oldLvLabel;
    public UILabel newLvLabel;
    public UISprite LvArrow;

    public UILabel oldHPLabel;
    public UILabel newHPLabel;
    public UISprite HPArrow;

    public UILabel oldAttackLabel;
    public UILabel newAttackLabel;
    public UISprite attackArrow;

    public UILabel oldRecoveryLabel;
    public UILabel newRecoveryLabel;
    public UISprite recoveryArrow;

    public CompositionLimitDisplay limitDisplay;



    /// <summary>
    /// Loads the deck-size texture for the resulting card.
    /// </summary>
    public IEnumerator cardLoad()
    {
        yield return StartCoroutine(characterIcon.Load(CompositionData.s_CompositionResultData.afterParam.resource, CardTexture.CardType.Deck, true));
    }

    //---------------------------------------------------------------------------------------
    public IEnumerator setParameter()
    {
        // Without result data or its after parameters, nothing is loaded or shown.
        if (CompositionData.s_CompositionResultData == null || CompositionData.s_CompositionResultData.afterParam == null)
        {
            yield break;
        }

        yield return StartCoroutine(cardLoad());

        oldLvLabel.text = CompositionData.s_CompositionResultData.beforeParam.level.ToString();
        newLvLabel.text = CompositionData.s_CompositionResultData.afterParam.level.ToString();
        // Each arrow is chosen from after minus before; a level going from 20 to 23 gives 3 and an
        // up arrow.
        LvArrow.spriteName = changeArrowSpriteNmae((int)(CompositionData.s_CompositionResultData.afterParam.level - CompositionData.s_CompositionResultData.beforeParam.level));
        oldHPLabel.text = CompositionData.s_CompositionResultData.beforeParam.hitpoint.ToString();
        newHPLabel.text = CompositionData.s_CompositionResultData.afterParam.hitpoint.ToString();
        HPArrow.spriteName = changeArrowSpriteNmae(CompositionData.s_CompositionResultData.afterParam.hitpoint - CompositionData.s_CompositionResultData.beforeParam.hitpoint);
        oldAttackLabel.text = CompositionData.s_CompositionResultData.beforeParam.attack.ToString();
        newAttackLabel.text = CompositionData.s_CompositionResultData.afterParam.attack.ToString();
        attackArrow.spriteName = changeArrowSpriteNmae(CompositionData.s_CompositionResultData.afterParam.attack - CompositionData.s_CompositionResultData.beforeParam.attack);
        oldRecoveryLabel.text = CompositionData.s_CompositionResultData.beforeParam.recovery.ToString();
        newRecoveryLabel.text = CompositionData.s_CompositionResultData.afterParam.recovery.ToString();
        recoveryArrow.spriteName = changeArrowSpriteNmae(CompositionData.s_CompositionResultData.afterParam.recovery - CompositionData.s_CompositionResultData.beforeParam.recovery);

        limitDisplay.setParameter(CompositionData.s_CompositionResultData.afterParam.limitBreakCount);
    }

    /// <summary>
    /// Maps the sign of a stat change to a sprite name: positive gives icon_up, negative icon_down
    /// and zero icon_flat.
    /// </summary>
    public string changeArrowSpriteNmae(int number)
    {
        if (0 < number)
        {
            return "icon_up";
        }
        else if (number < 0)
        {
            return "icon_down";
        }
        else
        {
            return "icon_flat";
        }
    }
}
