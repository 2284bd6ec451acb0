/*
 * A popup, built on IPopupBase's open and close flow, that shows a battle unit's card, stats and
 * skill charge status. Initialize fills the labels from a BattleUnit and then lays out one of two
 * variants. The player variant has hit points, the skill section and the disabled-use frame. The
 * enemy variant has no hit points or skill, adds its own close button, and moves the attack and
 * recover labels to fixed heights. Opening hides effect particles, and OnClosed shows them again
 * after sending the use or close message to notifyObject, depending on whether UseSkill closed the
 * window.
 */
using UnityEngine;
using System.Collections;

public class SkillWindow : IPopupBase
{

	private const float ENEMUY_HP_LABEL_POSITION_Y = -90.0f;
	private const float ENEMUY_ATTACK_LABEL_POSITION_Y = -120.0f;
	private const float ENEMUY_RECOVER_LABEL_POSITION_Y = -150.0f;
	private const float ENEMUY_SPACE_POSITION_Y = 15.0f;


	[SerializeField] private UILabel HitPointLabel;						// 体力
	[SerializeField] private UILabel CharacterNameLabel;				// 戦士族
	[SerializeField] private UILabel AttributeLabel;					// 属性
	[SerializeField] private UILabel NormalAttackExplanationLabel;		// 無属性攻撃
	[SerializeField] private UILabel RecoverLabel;						// 回復力
	[SerializeField] private UILabel SkillNameLabel;					// スキル名
	[SerializeField] private UILabel SkillExplanationLabel;				// スキル説明
	[SerializeField] private UILabel SkillInfoLabel;					// スキル発動情報
	[SerializeField] private UILabel SkillNeedLabel;					// あと属性がk個で発動できますメーター

	[SerializeField] private GameObject enableUseObject;
	[SerializeField] private GameObject disableUseObject;
	[SerializeField] private GameObject enemyCloseButton;

	[SerializeField] private UISprite enableWindowObject;
	[SerializeField] private UISprite disableWindowObject;	
	[SerializeField] private UISprite enemyWindowObject;

	[SerializeField] private GameObject detail;
	[SerializeField] private GameObject skill;
	[SerializeField] private GameObject line;

	[SerializeField] private float enableOffsetPos;
	[SerializeField] private float disableOffsetPos;
	[SerializeField] private float enemyOffsetPos;

	[SerializeField] private CardTexture cardTexture = null;

	[SerializeField] private GameObject notifyObject;

#region 通知名の設定
	[SerializeField] private string notifyMessageUse = string.Empty;
	[SerializeField] private string notifyMessageClose = string.Empty;
#endregion

	/// <summary>
	/// Set only by UseSkill and cleared by Awake and Initialize; it decides which notification
	/// OnClosed sends.
	/// </summary>
	bool useSkill = false;

	protected string characterSpriteName = string.Empty;

	/// <summary>
	/// The enemy layout overwrites label positions, so the player layout relies on the positions
	/// recorded on the first Initialize call, before any enemy layout has moved them.
	/// </summary>
	private bool labelPositionStored = false;
	private Vector3 attackLabelDefaultPosition;
	private Vector3 recoverLabelDefaultPosition;



#region メソッド
	public virtual void Open()
	{
		SingletonMonoBehaviour<EffectManager>.Instance.DispParticle(false);
		base.Open();
	}
#endregion

#region Unity操作
	void Awake()
	{
		HitPointLabel.text = string.Empty;
		CharacterNameLabel.text = string.Empty;
		NormalAttackExplanationLabel.text = string.Empty;
		RecoverLabel.text = string.Empty;
		AttributeLabel.text = string.Empty;
		SkillNameLabel.text = string.Empty;
		SkillExplanationLabel.text = string.Empty;
		SkillInfoLabel.text = string.Empty;
		SkillNeedLabel.text = string.Empty;
		useSkill = false;

		enableUseObject.SetActive(true);
		disableUseObject.SetActive(false);

		// The window stays hidden until it is opened; isOpen comes from the base popup class.
		if (!isOpen) {
			gameObject.SetActive( false );
		}
	}
	
#endregion

#region メソッド
	public void Initialize(BattleUnit unit)
	{		
		useSkill = false;
		if (!labelPositionStored)
		{
			attackLabelDefaultPosition = NormalAttackExplanationLabel.transform.localPosition;
			recoverLabelDefaultPosition = RecoverLabel.transform.localPosition;
			labelPositionStored = true;
		}
		MBEDebug.Log("Card Resource = " + unit.CardImgName);
		StartCoroutine(cardTexture.Load(unit.CardImgName, CardTexture.CardType.Battle, true));
		characterSpriteName = unit.CardImgName;

		HitPointLabel.text = unit.HitpointMax.ToString();
		CharacterNameLabel.text = unit.CardName;
		
		NormalAttackExplanationLabel.text = unit.Attackpoint.ToString();
		RecoverLabel.text = unit.Recoverpoint.ToString();
		AttributeLabel.text = unit.AttributeString + " / " + unit.CategoryString;
		SkillNameLabel.text = unit.EquipSkillName;
		SkillExplanationLabel.text = unit.EquipSkillExplanation;
		// Shows the charge as current over maximum, for example 3/10; a maximum of zero leaves
		// both this line and the hint below empty.
		SkillInfoLabel.text = (unit.CurrentSkillPointMax > 0) ?
			"消費電力" + unit.SkillPoint + "/" + unit.CurrentSkillPointMax : string.Empty;
		if (unit.CurrentSkillPointMax == 0)
		{
			SkillNeedLabel.text = string.Empty;
		}
		else if (unit.NeedSkillPoint <= 0)
		{
			SkillNeedLabel.text = "電力のチャージが完了しています。";
		}
		else {
			SkillNeedLabel.text = "あと" + unit.AttributeString + "チップを" + unit.NeedSkillPoint + "個マッチする事で使用できます。";
		}

		// In the player branch the enable-use object is hidden and the disable-use object shown,
		// so the use frame visible here is always the disabled one.
		if (unit.IsPlayer)
		{
			enemyWindowObject.enabled			= false;
			line.SetActive(true);

			HitPointLabel.gameObject.SetActive(true);
			this.NormalAttackExplanationLabel.transform.localPosition = attackLabelDefaultPosition;
			this.RecoverLabel.transform.localPosition = recoverLabelDefaultPosition;

			skill.SetActive(true);
			enemyCloseButton.SetActive(false);
			enemyWindowObject.enabled			= false;
			enableUseObject.SetActive(false);
			disableUseObject.SetActive(true);
			enableWindowObject.enabled			= false;
			disableWindowObject.enabled			= true;
			Vector3 disableWindowObjectPosition = disableWindowObject.gameObject.transform.localPosition;
			disableWindowObjectPosition.y		= disableOffsetPos;
			disableWindowObject.gameObject.transform.localPosition = disableWindowObjectPosition;
			var detailPosition					= detail.transform.localPosition;
			// The detail block moves the opposite way by half the frame offset; for example, a
			// disableOffsetPos of 40 puts it at y = -20.
			detailPosition.y = disableOffsetPos * -0.5f;
			detail.transform.localPosition = detailPosition;
		}
		else
		{
			enableUseObject.SetActive(false);
			disableUseObject.SetActive(false);
			enableWindowObject.enabled = false;
			disableWindowObject.enabled = false;
			enemyWindowObject.enabled = true;
			skill.SetActive(false);
			enemyCloseButton.SetActive(true);
			line.SetActive(false);

			var enemyWindowObjectPosition = enemyWindowObject.gameObject.transform.localPosition;
			enemyWindowObjectPosition.y = enemyOffsetPos;
			enemyWindowObject.gameObject.transform.localPosition = enemyWindowObjectPosition;
			
			var detailPosition		= detail.transform.localPosition;
			// The enemy detail block is mirrored by the full offset, so an enemyOffsetPos of 30
			// gives y = -30.
			detailPosition.y		= enemyOffsetPos * -1;
			detail.transform.localPosition = detailPosition;
			
			HitPointLabel.gameObject.SetActive(false);

			// Only y changes, to the fixed -120 and -150; x and z keep their current values.
			var toffset = NormalAttackExplanationLabel.transform.localPosition;
			toffset.y = ENEMUY_ATTACK_LABEL_POSITION_Y;
			NormalAttackExplanationLabel.transform.localPosition =	 toffset;

			toffset = RecoverLabel.transform.localPosition;
			toffset.y = ENEMUY_RECOVER_LABEL_POSITION_Y;
			RecoverLabel.transform.localPosition =	 toffset;

		}
	}

	public IEnumerator LoadResource()
	{
		MBEDebug.Log(characterSpriteName);
		yield break;
	}

	protected virtual void UseSkill()
	{
		useSkill = true;
		Close();
	}

	protected virtual void OnClosed()
	{
		// useSkill picks the message, and SendMessage is called only when notifyObject is set.
		string notifyMessage = (useSkill == true) ? notifyMessageUse : notifyMessageClose;
		if (notifyObject)
		{
			notifyObject.SendMessage(notifyMessage);
		}
		base.OnClosed	();
		// Particles come back after the base close handling, pairing with the hide in Open.
		SingletonMonoBehaviour<EffectManager>.Instance.DispParticle(true);
	}
#endregion

}
