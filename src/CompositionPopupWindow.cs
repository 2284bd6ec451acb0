/*
 * Shows a warning and an explanation text passed in by the caller.
 */
using UnityEngine;

public class CompositionPopupWindow : MonoBehaviour
{
    public UILabel warning;
    public UILabel exposition;

    public void setParameter(string warning, string exposition)
    {
        this.warning.text = warning;
        this.exposition.text = exposition;
    }
}
