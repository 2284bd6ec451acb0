/*
 * Sort options popup for CharacterListScene that keeps the applied choices (oldSelectId,
 * oldOrderType) apart from the pending ones (nowSelectId, orderType). Button clicks change only
 * the pending values. Open resets the buttons to the applied values, and closeButton sorts the
 * list only if a pending value differs, then commits it. E.g. keeping LV but flipping the order
 * still sorts, since either difference counts.
 */
using UnityEngine;

public class CharacterListSortPopupWindow : IPopupBase
{

	public ChangeSprite changeSprite;

	[SerializeField]
	private CharacterListScene window;
	[SerializeField]
	private SwitchButtonGroup orderButtonGroup;
	[SerializeField]
	private SwitchButtonGroup sortButtonGroup;

	int oldSelectId;
	int nowSelectId;

	SummarySortAlgorithm.OrderType oldOrderType = SummarySortAlgorithm.OrderType.Descending;
	SummarySortAlgorithm.OrderType orderType = SummarySortAlgorithm.OrderType.Descending;

	public void initialize(int orderType, int sortType) {
		oldSelectId = sortType;
		oldOrderType = (SummarySortAlgorithm.OrderType)orderType;

		nowSelectId = sortType;
		this.orderType = (SummarySortAlgorithm.OrderType)orderType;
		// The sprite reflects the applied sort type.
		changeSprite.change(oldSelectId);
	}

	protected override void OnAwake() {
		base.OnAwake();
	}

	public override void Open() {
		base.Open();
		orderButtonGroup.selectButtonId = (int)oldOrderType;
		sortButtonGroup.selectButtonId = oldSelectId;
		orderButtonGroup.Reset();
		sortButtonGroup.Reset();
	}

	public void SelectButton(int id){
		nowSelectId = id;
	}

	public void SelectOrderButton(int id){
		orderType = (SummarySortAlgorithm.OrderType)id;
	}

	public void closeButton() {
		if(nowSelectId != oldSelectId || oldOrderType != orderType) {
			StartCoroutine(window.sort((CharacterListScene.SortType)nowSelectId, orderType));
		}
		oldSelectId = nowSelectId;
		oldOrderType = orderType;
		if(changeSprite != null) {
			changeSprite.change(nowSelectId);
		}
		Close();
	}
}
