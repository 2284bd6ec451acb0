/*
 * A sort-choice popup that reports the selected button of its SwitchButtonGroup, or 0 when there
 * is none, and closes whenever SelectButton is called, whatever the id.
 */
using UnityEngine;

public class CompositionSortPopupWindow : IPopupBase
{
    [SerializeField] private EvolutionBaseWindow window;
    private SwitchButtonGroup buttonGroup;

    public int SelectButtonId
    {
        get
        {
            var id = 0;
            if (buttonGroup != null)
            {
                id = buttonGroup.SelectButtonId;
            }
            return id;
        }
    }

    protected override void OnAwake()
    {
        buttonGroup = gameObject.GetComponent<SwitchButtonGroup>();
        base.OnAwake();
    }

    public void SelectButton(int id)
    {
        Close();
    }
}
