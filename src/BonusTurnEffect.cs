/// <summary>
/// ばんちょーさんEffect
/// </summary>
using UnityEngine;
using System.Collections;

public class BonusTurnEffect : MonoBehaviour {
    /// <summary>Tween</summary>
    [SerializeField]
    private TweenPosition bonusTurnTween;

    /// <summary>ColliderPanelController</summary>
    [SerializeField]
    private ColliderPanelController cctrl;

    /// <summary>root</summary>
    [SerializeField]
    private GameObject rootObject;

    /// <summary>
    /// Setter only; the panel may be assigned after the component exists, and both startEffect and
    /// endEffect skip it while it is null.
    /// </summary>
    public ColliderPanelController CController{
        set{cctrl = value;}
    }
    /// <summary>
    /// Rewinds and disables the tween and hides the root, so nothing shows or moves until
    /// startEffect is called.
    /// </summary>
    void Awake()
    {
        bonusTurnTween.ResetToBeginning();
        bonusTurnTween.enabled = false;
        rootObject.SetActive(false);
    }

    /// <summary>
    /// effect start
    /// </summary>
    public void startEffect(bool isReset = true)
    {
        rootObject.SetActive(true);
        if(cctrl != null)
        {
            cctrl.SetColliderEnabled(true);
        }
        
        bonusTurnTween.enabled = true;
        // With isReset false the tween is re-enabled and played from where it currently is instead
        // of from its start.
        if(isReset)
        {
            bonusTurnTween.ResetToBeginning();
        }
        
        bonusTurnTween.Play();
        // The end sequence runs as a separate coroutine, so this method returns at once while
        // colliders stay enabled until the tween stops.
        StartCoroutine(endEffect());
    }

    /// <summary>
    /// effect end
    /// </summary>
    public IEnumerator endEffect()
    {
        
        yield return StartCoroutine(waitEffect());
        if (cctrl != null)
        {
            cctrl.SetColliderEnabled(false);
        }
        rootObject.SetActive(false);
    }


    /// <summary>
    /// wait　end
    /// </summary>
	public IEnumerator waitEffect () {
        // Yields at least one frame, then keeps yielding while bonusTurnTween.enabled is true, so
        // the wait ends on the first frame the tween is found disabled.
        var isAnimation = false;
        do
        {
            isAnimation = false;
            yield return null;

            if (bonusTurnTween.enabled)
            {
                isAnimation = true;
            }

        } while (isAnimation);
	}
}
