/*
 * Fills the confirmation panel with the gained experience, the cost (red when the player's money
 * is short), the base card's current level and its predicted new level.
 */
using UnityEngine;

public class CompositionMaterialsWindow : MonoBehaviour
{

    public CompositionScene compositionScene;
    public UILabel moneyLabel;
    public UILabel expLabel;

    public UILabel oldlevelLabel;
    public UILabel newlevelLabel;

    public CompositionMaterialPanal materialPanal;

    /// <summary>
    /// The base in CompositionData.s_SelectIcon is read directly here, so it must be set before
    /// this call.
    /// </summary>
    public void initialize(int money)
    {
        // The exp label is written before levelCalculation runs, so any cap that call applies to
        // s_CompositionSumExp is not shown on this pass.
        expLabel.text = CompositionData.s_CompositionSumExp.ToString();
        moneyLabel.text = CompositionData.s_CompositionPrice.ToString();
        if (money < CompositionData.s_CompositionPrice)
        {
            moneyLabel.color = Color.red;
        }
        else
        {
            moneyLabel.color = Color.white;
        }

        materialPanal.initialize();
        oldlevelLabel.text = CompositionData.s_SelectIcon.level.ToString();
        newlevelLabel.text = levelCalculation().ToString();
    }

    /// <summary>
    /// Same prediction as CompositionMaterialsSelect.levelCalculation without the text color: rank
    /// from the table, capped at level_max_default plus 5 per limit break (at most 4), trimming
    /// s_CompositionSumExp to the capped rank's requirement.
    /// </summary>
    public uint levelCalculation()
    {
        if (CompositionStanby.s_RankMasterList == null || CompositionData.s_SelectIcon == null)
        {

            return 0;
        }



        uint tempRank = 0;

        foreach (RankMaster master in CompositionStanby.s_RankMasterList)
        {

            if (master.value > CompositionData.s_SelectIcon.exp + CompositionData.s_CompositionSumExp)
            {
                break;
            }

            tempRank = master.rank;
        }

        int selectMaterialLBCnt = 0;
        foreach (MenuCardParam param in CompositionData.s_SelectMaterialsList)
        {
            foreach (ulong manage in GameDataCache.LBSubList[CompositionData.s_SelectIcon.manageId])
            {
                if (param.manageId == manage)
                {
                    selectMaterialLBCnt++;
                }
            }
        }


        int currentLBCnt = CompositionData.s_SelectIcon.limitBreakCount + selectMaterialLBCnt;


        if (currentLBCnt > 4)
        {
            currentLBCnt = 4;
        }
        

        // For example, a default of 40 with 3 limit breaks gives a cap of 55.
        int setLimitMax = (int)(CompositionData.s_SelectIcon.level_max_default + (currentLBCnt * 5));

        if (setLimitMax <= tempRank)
        {
            tempRank = (uint)setLimitMax;

            uint requiredExp = 0;

            foreach (RankMaster master in CompositionStanby.s_RankMasterList)
            {
                if (master.rank == tempRank)
                {
                    requiredExp = master.value;
                }
            }

            if (requiredExp != 0 && requiredExp < CompositionData.s_SelectIcon.exp + CompositionData.s_CompositionSumExp)
            {
                CompositionData.s_CompositionSumExp = (int)(requiredExp - CompositionData.s_SelectIcon.exp);
            }
        }

        return tempRank <= 0 ? CompositionData.s_SelectIcon.level : tempRank;
    }


}
