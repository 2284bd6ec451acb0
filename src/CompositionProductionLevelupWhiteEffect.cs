/*
 * Replays a white flash by rewinding and starting the TweenScale and TweenAlpha on the same
 * object; both are fetched in Awake and must exist.
 */
using UnityEngine;

public class CompositionProductionLevelupWhiteEffect : MonoBehaviour 
{
    TweenScale m_scale  = null;
    TweenAlpha m_alpha  = null;
    //----------
    // Use this for initialization
    void Start()
    {

    }
    void Awake()
    {
        m_scale = this.gameObject.GetComponent<TweenScale>();
        m_alpha = this.gameObject.GetComponent<TweenAlpha>();
    }
    //----------
    public void TweenResetPlay()
    {
        m_scale.ResetToBeginning();
        m_scale.Play();

        m_alpha.ResetToBeginning();
        m_alpha.Play();
    }
}
