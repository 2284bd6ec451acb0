/*
 * Confirmation panel for spending stones to fully restore stamina: labels are cleared on Awake,
 * setParameter fills in the price and the current stone count, and Open and Close pass through to
 * the wrapped PopupSimple.
 */
using UnityEngine;

public class StaminaRecoverConfirm : MonoBehaviour
{
    [SerializeField]
    private UILabel messageLabel = null;

    [SerializeField]
    private UILabel countLabel = null;

    [SerializeField]
    private PopupSimple pop = null;

    private void Awake ()
    {
        messageLabel.text = string.Empty;
        countLabel.text = string.Empty;
    }

    /// <summary>
    /// Opening without calling this first shows the empty labels left by Awake.
    /// </summary>
    public void  setParameter (SaleItemInfo info)
    {
        messageLabel.text = "家電石を" + info.price + "個消費して" + "\n" +
                            "体力を全回復させることができます。" + "\n" +
                            "体力を回復しますか？";

        countLabel.text = GameDataCache.getStoneNum() + "個";
    }

    public void Open ()
    {
        pop.Open(string.Empty, string.Empty);
    }

    public void Close ()
    {
        pop.Close();
    }
}
