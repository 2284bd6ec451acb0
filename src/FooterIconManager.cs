/*
 * Coordinates the footer icons listed in IconList: selection highlighting, enabling, locking,
 * situation changes and name lookups. All lookups compare against the icons' GameObject names.
 * guardBegin and guardEnd bracket a press: the pressed icon goes to depth 10 and the guard
 * collider object is shown, then the icon returns to depth 1 and the collider is hidden. Awake
 * hides the collider and the tutorial tap object and puts every icon at the default depth.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GallerexGlobal.Data;

public class FooterIconManager : MonoBehaviour
{
    public const int ICON_DEFAULT_DEPTH = 1;
    public const int ICON_TOUCH_DEPTH = 10;

	[SerializeField] ColliderBehaviour collider;		//クリック反応されないようにするObj
	public List<FooterIcon> IconList;					//アイコン達
	public GameObject tutorialTapObject = null;			//チュートリアルのタップ用のゲームオブジェクトへの参照

	/// <summary>
	/// 外部からのセットのみ
	/// </summary>
	public bool Lock
	{
		set
		{
			foreach(FooterIcon icon in IconList)
			{
				icon.IsLock = value;
			}
		}
	}

    void Awake()
    {
		// Awake dereferences collider and tutorialTapObject without a null check, so both must be
		// assigned before the component wakes.
		this.collider.gameObject.SetActive(false);
		this.tutorialTapObject.gameObject.SetActive(false);
		foreach(FooterIcon icon in IconList)
		{
			icon.Depth = FooterIconManager.ICON_DEFAULT_DEPTH;
		}
    }

	/// <summary>
	/// アイコンが押された時に、各々のアイコンの状態を変更する
	/// </summary>
	public void onSwitch(String name)
	{
		foreach(FooterIcon icon in IconList)
		{
			// Exactly the icon whose name matches is flashed and all others are turned off; a name
			// that matches none turns every icon off.
			if(icon.name != name)
			{
				icon.off();
			}else{
				icon.flash();
			}
		}
	}

    public void SetEnable(bool enabled)
    {
		foreach(FooterIcon icon in IconList)
		{
			icon.Enabled = enabled;
		}
    }

	public void changeSituation(string name, int situation)
	{
		foreach (FooterIcon icon in IconList) {
			if (icon.name == name) {
				icon.changeSituation(situation);
				// Only the first icon with the given name is changed.
				break;
			}
		}
	}

	/// <summary>
	/// 指定したGOを検索して、Transformを返します
	/// </summary>
	/// <returns>The transform.</returns>
	/// <param name="name">goの名前</param>
	public Transform getTransform(string name)
	{
		foreach(FooterIcon icon in IconList)
		{
			if(icon.name == name)
			{
				return icon.transform;
			}
		}
		return null;
	}

	/// <summary>
	/// チュートリアルのタップ用のゲームオブジェクトを返します
	/// </summary>
	/// <returns>The tutorial object.</returns>
	public Transform getTutorialObject()
	{
		return this.tutorialTapObject.transform;
	}

	/// <summary>
	/// FooterIcon.OnPressのガードを作る
	/// </summary>
	public void guardBegin(FooterIcon icon) {
		// With no collider assigned the guard does nothing, and the icon depth is not changed
		// either.
		if (this.collider != null) {
			if (icon != null) {
				icon.Depth = FooterIconManager.ICON_TOUCH_DEPTH;
			}
			this.collider.gameObject.SetActive (true);
		}
	}
	public void guardEnd(FooterIcon icon)
	{
		if (this.collider != null) {
			if (icon != null) {
				icon.Depth = FooterIconManager.ICON_DEFAULT_DEPTH;
			}
			this.collider.gameObject.SetActive (false);
		}
	}
}
