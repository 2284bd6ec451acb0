/*
 * Fills a panel from the card in CompositionData.s_SelectIcon: its icon, HP, attack, recovery,
 * limit-break marks, level and experience bar. The bar and the "next" label come from the rank
 * table for the card's growth id. In that table, the row for the current level gives the
 * experience floor and the row for level+1 gives the ceiling.
 */
using UnityEngine;

public class CompositionBaseParamWindow : MonoBehaviour
{
	public CompositionScene scene;
	public IconAtlasLoader atlasLoader;

	public IconBase characterIcon;
	public UILabel hpLabel;
	public UILabel attackLabel;
	public UILabel recoveryLabel;
	public CompositionLimitDisplay limitDisplay;

	public UILabel LvLabel;
	public UISlider expSlider;
	public UILabel nextExpLabel;

	public void initialize() {
		if (CompositionData.s_SelectIcon == null) return;

		characterIcon.setAtlas(atlasLoader.AtlasFromCardName(CompositionData.s_SelectIcon.resource),
		                       CompositionData.s_SelectIcon.resource + "_iconlist");
		// Touch handlers are attached to the icon only when a scene is linked.
		if (scene != null) {
			characterIcon.gameObject.GetComponent<IconCardParameter>().setMenuCardParam(CompositionData.s_SelectIcon);
			characterIcon.setTouchEvent("shortTouchEvent", "longTouchEvent", scene.gameObject);
		}

		hpLabel.text = CompositionData.s_SelectIcon.hitpoint.ToString();
		attackLabel.text = CompositionData.s_SelectIcon.attack.ToString();
		recoveryLabel.text = CompositionData.s_SelectIcon.recovery.ToString();
		limitDisplay.setParameter(CompositionData.s_SelectIcon.limitBreakCount);

		LvLabel.text = CompositionData.s_SelectIcon.level.ToString();

		RankMaster[] rankMaster = GameDataCache.getRankMasterByRankManageId(CompositionData.s_SelectIcon.master.m_growth_id);
		if (rankMaster == null) return;

		uint minExp = 0;
		uint maxExp = 0;
		foreach (RankMaster master in rankMaster) {
			if (master.rank == CompositionData.s_SelectIcon.level) {
				minExp = (uint)master.value;
			}
			if (master.rank == CompositionData.s_SelectIcon.level + 1) {
				maxExp = (uint)master.value;
			}
		}

		// If there is no level+1 row, the ceiling equals the floor. nextExp then becomes 0, and
		// the slider is shown full.
		if (maxExp <= 0) {
			maxExp = minExp;
		}

		uint expNum = CompositionData.s_SelectIcon.exp - minExp;
		uint nextExp = maxExp - minExp;

		bool isExpRemaining = ((long)CompositionData.s_SelectIcon.level < CompositionData.s_SelectIcon.LevelMax);
		// For example, with level 5 floor 100, level 6 ceiling 250 and exp 160, the label shows 90
		// and the slider shows 60/150 = 0.4. At LevelMax the label shows 0.
		nextExpLabel.text = isExpRemaining ? (maxExp - CompositionData.s_SelectIcon.exp).ToString() : ( "" + 0 );

		if (nextExp > 0) {
			setSliderParameter(expNum, nextExp);
		} else {
			expSlider.value = 1f;
		}
	}

	public void setSliderParameter(float min, float max) {
		expSlider.value = min / max;
	}
}
