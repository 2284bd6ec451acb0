/*
 * Tracks the selected leader card. initialize sets the starting card and fills the profile panel.
 * touchEvent is wired to each icon by LeaderSelectScene; on a tap it swaps the selection, moves
 * the highlight icon onto the tapped icon, refreshes the panel and slides the large card view to
 * the matching index.
 */
using UnityEngine;

public class LeaderSelectController : MonoBehaviour {

    public MenuCardParam SelectMenuCardParam {
        get { return selectMenuCardParam; }
    }

    [SerializeField]
    private GameObject selectIcon;
    [SerializeField]
    private CharacterCardProfilePanal panal;
    [SerializeField]
    private SlideMoverObject mover; 

    private MenuCardParam selectMenuCardParam;

    public void initialize( MenuCardParam menuCardParam) {
        selectMenuCardParam = menuCardParam;
        panal.setParameter(
            AppDefine.ConvertCardCategoryString(selectMenuCardParam.card_category),
            selectMenuCardParam.master.sub_name,
            selectMenuCardParam.master.display_name,
            selectMenuCardParam.master.explanation
            );
    }

    /// <summary>
    /// Ignores taps on icons with no card, taps while the slider is animating, and taps on the card
    /// that is already selected (reference comparison). The slide index comes from int.Parse on the
    /// icon object's name, so icons must be named with digits that match SlideMoverObject's list
    /// order.
    /// </summary>
    public void touchEvent(GameObject obj){

        IconCardParameter iconParameter = obj.GetComponent<IconCardParameter>();
        if(iconParameter.getMenuCardParam() == null || mover.IsAnimation){
            return;
        }

        if(selectMenuCardParam == iconParameter.getMenuCardParam()){
            return;
        }

        selectMenuCardParam = iconParameter.getMenuCardParam();

        selectIcon.transform.localPosition = obj.transform.localPosition;

        panal.setParameter(
            AppDefine.ConvertCardCategoryString(selectMenuCardParam.card_category),
            selectMenuCardParam.master.sub_name,
            selectMenuCardParam.master.display_name,
            selectMenuCardParam.master.explanation
        );

        mover.move(int.Parse(obj.name));
    }
}
