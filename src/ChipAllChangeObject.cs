/*
 * Forwards chip-effect steps to ChipManager: re-registering chips, refreshing standby chips and
 * finishing the effect; each call does nothing when chipManager is unassigned.
 */
using UnityEngine;

/// <summary>
/// 色変形のギミックObject待ち
/// </summary>
public class ChipAllChangeObject : MonoBehaviour {
    /// <summary>チップマネージャ</summary>
    public ChipManager chipManager;

    //演出にてチップ登録
    public void callResetChip()
    {
        if (chipManager != null)
        {
            // The second argument is true only while the manager is in the retry state.
            chipManager.ResetChip(false, chipManager.CurrentState == ChipManager.State.STATE_RETRY);
        }
    }

    //残っているチップをdestroyする
    public void callEfffectStundbyEnd()
    {
        if (chipManager != null)
        {
            chipManager.RefreshEffectStundby();
         
        }
    }
    //終了処理
    public void EndAllChangeEffect()
    {
        if (chipManager != null)
        {
            chipManager.RefreshEffectEnd();
          
        }
    }
}
