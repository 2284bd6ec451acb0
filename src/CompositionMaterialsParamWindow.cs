/*
 * Shows the composition price and total experience, possession counts, and the before and after
 * levels.
 */
using UnityEngine;

public class CompositionMaterialsParamWindow : MonoBehaviour
{
	public UILabel priceLabel;
	public UILabel expLabel;

	public UILabel possessionMaxLavel;
	public UILabel possessionNowLavel;

	public UILabel beforeLevelLabel;
	public UILabel afterLevelLabel;

	public void setParameter(int possessionMax, int possessionNow) {
		possessionMaxLavel.text = possessionMax.ToString();
		possessionNowLavel.text = possessionNow.ToString();
	}

	public void setLabelUp(uint number) {
		afterLevelLabel.text = number.ToString();
	}

	public void initialize() {
		if (CompositionData.s_SelectIcon == null) return;

		beforeLevelLabel.text = CompositionData.s_SelectIcon.level.ToString();
	}

	/// <summary>
	/// Price and experience are read from CompositionData every frame. Other code only needs to
	/// change the static values, and the labels follow.
	/// </summary>
	void Update() {
		priceLabel.text = CompositionData.s_CompositionPrice.ToString();
		expLabel.text = CompositionData.s_CompositionSumExp.ToString();
	}
}
