/*
 * Shows the outcome of a composition and updates the cached card and money from it, then hands
 * control to either the material selection for the same base or to base selection.
 */
using UnityEngine;
using System.Collections;

public class CompositionResult : MonoBehaviour
{
    public CompositionResultParamaterWindow parameterWindow;
    public UISprite resultTitle;

    public CompositionSwitcher switcher;
    public CompositionMaterialsSelect materialsSelect;
    public CompositionBaseSelect baseSelect;
    public CompositionScene compositionScene;

    public IEnumerator Load()
    {
        yield return StartCoroutine(parameterWindow.cardLoad());
    }

    /// <summary>
    /// Fills the result window, then picks the title sprite by the perfect flag.
    /// </summary>
    public IEnumerator initialize()
    {
        yield return StartCoroutine(parameterWindow.setParameter());
        if (CompositionData.s_CompositionResultData.perfect)
        {
            resultTitle.spriteName = "text";
        }
        else
        {
            resultTitle.spriteName = "text02";
        }

        // Update cache so that new card shows up  immediately & level is updated
        GameDataCache.setCardSlotParam(CompositionData.s_CompositionResultData.afterParam);

        compositionScene.setMoney(CompositionData.s_CompositionResultData.afterGameMoney);

        // The selection is cleared here so a following material screen starts empty.
        CompositionData.s_SelectMaterialsObjectList.Clear();
        CompositionData.s_SelectMaterialsList.Clear();

        GetComponent<MultiTweenerController>().Play(true);
    }


    public void continueButton()
    {
        StartCoroutine(continueCoroutine());
    }

    /// <summary>
    /// The closing tween is not awaited; the material screen is rebuilt for the unchanged base in
    /// s_SelectIcon before the switcher activates it.
    /// </summary>
    public IEnumerator continueCoroutine()
    {
        GetComponent<MultiTweenerController>().Play(false);
        materialsSelect.gameObject.SetActive(true);
        materialsSelect.listClear();
        yield return StartCoroutine(materialsSelect.setParameter());
        switcher.stanbyInitializeAndActive();
    }

    public void otherButton()
    {
        StartCoroutine(otherCoroutine());
    }

    /// <summary>
    /// Waits for the closing tween before showing base selection.
    /// </summary>
    public IEnumerator otherCoroutine()
    {
        GetComponent<MultiTweenerController>().Play(false);
        yield return StartCoroutine(GetComponent<MultiTweenerController>().WaitTween());
        baseSelect.gameObject.SetActive(true);
        yield return StartCoroutine(baseSelect.initialize());
        switcher.baseSelectinitializeAndActive();
    }

}
