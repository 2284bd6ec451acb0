using UnityEngine;

/// <summary>
/// One buff or debuff icon: the enchant kind, the turns left and the attribute it is limited to.
/// A type of 0 leaves the slot empty.
/// </summary>
public class BuffIconObject : MonoBehaviour
{
	private const string BUFF_SPRITE_NAME = "icon_buff_";
	private const string DEBUFF_SPRITE_NAME = "icon_debuff_";

	[SerializeField]
	private UISprite iconSprite;
	[SerializeField]
	private UILabel periodLabel;
	[SerializeField]
	private UISprite attributeSprite;

	private int enchantType;

	public void SetParam(int enchantType, int period, int attribute, bool isBuff)
	{
		this.enchantType = enchantType;
		if( enchantType == 0 )
		{
			Disable();
			return;
		}
		if( iconSprite != null )
		{
			iconSprite.spriteName = ( isBuff ? BUFF_SPRITE_NAME : DEBUFF_SPRITE_NAME ) + enchantType;
		}
		if( periodLabel != null )
		{
			// A negative period lasts the whole battle and shows no count.
			periodLabel.text = ( period > 0 ) ? period.ToString() : string.Empty;
		}
		if( attributeSprite != null )
		{
			attributeSprite.gameObject.SetActive( attribute >= 0 );
			if( attribute >= 0 )
			{
				attributeSprite.color = AppDefine.ConvertAttributeColor( (AppDefine.ChipAttribute)attribute );
			}
		}
		Enable();
	}

	public void Enable()
	{
		if( enchantType != 0 )
		{
			gameObject.SetActive( true );
		}
	}

	public void Disable()
	{
		gameObject.SetActive( false );
	}
}
