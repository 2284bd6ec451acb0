/*
 * Animates one character's result panel: SetParameter stores the gained experience, current
 * experience, level threshold table and affection figures, then each UpdateChild call counts the
 * gain up into the bar and level label. updateExp raises the level at every threshold crossed,
 * loops a counting sound while progressing and fires the finish callback once at the end.
 * SetParameter must run first, since the other methods read the table it stores.
 */
using UnityEngine;

public class ResultCharacter : MonoBehaviour {
	[SerializeField]
	private CardTexture characterCard;
	[SerializeField]
	private GameObject cardBlank;
	[SerializeField]
	private GameObject mvpIcon;
	[SerializeField]
	private UILabel getExpLabel;
	[SerializeField]
	private UISlider expBar;
	[SerializeField]
	private UILabel nowLevelLabel;
	[SerializeField]
	private GameObject levelUpEffect;

	[SerializeField]
	private UILabel lovePlus;
	[SerializeField]
	private UILabel love;
	[SerializeField]
	private UILabel loveMax;

	private int getExp;
	private int nowExp;
	private int nowLevel;
	private int maxLevel;
	/// <summary>
	/// Cumulative thresholds; entry expIndex-1 starts the current level and entry expIndex ends it,
	/// so at least two entries are needed.
	/// </summary>
	private int[] nextLevelExpList;
	private int expIndex;
	
	/// <summary>
	/// getExp divided by GET_FRAME, so the count ends after about 60 updates; a gain of 120 adds 2
	/// per call.
	/// </summary>
	private float addValue;
	private float workExp;

	/// <summary>
	/// Handle of the looping count sound; 0 means it has not been started.
	/// </summary>
	private uint expCountSE;
	private EventDelegate.Callback finishCallback;
	private float GET_FRAME = 60.0f;

	void Awake ()
	{
		this.getExpLabel.text = string.Empty;
		this.nowLevelLabel.text = string.Empty;
		this.expBar.value = 0;
		this.lovePlus.text = "+";
		this.love.text = string.Empty;
		this.loveMax.text = string.Empty;
	}

	public void UpdateChild()
	{
		this.updateExp(this.addValue);
	}

	protected bool updateExp(float updValue, bool isFirst = false)
	{
		bool isUpdate = false;

		// Progress only while the shown amount is below the gain; once reached, control falls to
		// the finish branch.
		if((int)this.workExp < this.getExp && this.getExp > 0)
		{
			if(!isFirst)
			{
				if(this.expCountSE == 0)
				{
					this.expCountSE = SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_Composition5", 0.5f, 0f, true);
				}
			}
			
			this.workExp += updValue;
			
			if((int)this.workExp > this.getExp)
			{
				this.workExp = this.getExp;
			}
			
			// Example with thresholds {0,100,250}, nowExp 40 and getExp 100: the bar starts at
			// 0.4, and at workExp 60 the total hits 100, so the level rises, expIndex becomes 2
			// and the bar resets to 0.
			if((int)this.workExp + this.nowExp >= this.nextLevelExpList[this.expIndex])
			{
				do
				{
					this.levelUpEffect.SetActive(false);
					this.levelUpEffect.SetActive(true);
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE("SE_PreQuest3", 0.5f, 0f, false);

					this.nowLevel++;
					this.nowLevelLabel.text = this.nowLevel.ToString() + "/" + this.maxLevel.ToString();
					
					this.expIndex++;
					// Past the last threshold the gain is clamped to what reaches the cap and
					// workExp set equal to it, so the next call finishes instead of reading beyond
					// the table.
					if(this.expIndex >= this.nextLevelExpList.Length)
					{
						this.getExp = this.nextLevelExpList[this.nextLevelExpList.Length - 1] - this.nowExp;
						this.workExp = this.getExp;
						this.expBar.value = 1;
					}
					else
					{
						this.expBar.value = 0;
					}
				}
				while(this.expIndex < this.nextLevelExpList.Length && (int)this.workExp + this.nowExp >= this.nextLevelExpList[this.expIndex]);
			}
			else
			{
				// Continuing the example, workExp 100 gives (140-100)/(250-100), about 0.27.
				this.expBar.value = (this.workExp + this.nowExp - this.nextLevelExpList[this.expIndex - 1]) / (this.nextLevelExpList[this.expIndex] - this.nextLevelExpList[this.expIndex - 1]);
			}
			
			this.getExpLabel.text = ((int)this.workExp).ToString();
			isUpdate = true;
		}
		else if(!isFirst)
		{
			if(this.finishCallback != null)
			{
				this.finishCallback();
				this.finishCallback = null;
			}
		}
		
		if(!isUpdate)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.StopSE(this.expCountSE);
		}
		
		return isUpdate;
	}

	public void SetCharacterTexture(string textureName)
	{
		this.cardBlank.SetActive(false);
		this.StartCoroutine(this.characterCard.Load(textureName, CardTexture.CardType.Deck, true));
	}

	public bool skipExp()
	{
		if(this.nextLevelExpList != null && this.expIndex < this.nextLevelExpList.Length)
		{
			// Uses the next threshold as a large increment, which updateExp clamps to getExp;
			// false means the count is already complete.
			return this.updateExp(this.nextLevelExpList[this.expIndex]);
		}
		return false;
	}

	public void SetParameter(int getExp, int nowExp, int[] nextLevelExp, int nowLevel, int maxLevel,
	                         int lovePlus, int love, int loveMax, EventDelegate.Callback finishCallback = null)
	{
		this.maxLevel = maxLevel;
		this.nowLevel = nowLevel;
		this.getExp = getExp;
		this.nextLevelExpList = nextLevelExp;
		this.nowExp = nowExp;
		this.expIndex = 1;

		this.addValue = this.getExp / GET_FRAME;

		if(nextLevelExp != null && nextLevelExp.Length >= 2)
		{
			this.expBar.value = (this.nowExp - nextLevelExp[this.expIndex - 1]) / (float)(nextLevelExp[this.expIndex] - nextLevelExp[this.expIndex - 1]);
		}
		else
		{
			// Without a usable table the gain is dropped and the bar shown full, so updateExp
			// finishes at once.
			this.getExp = 0;
			this.expBar.value = 1;
		}
		this.getExpLabel.text = "0";
		this.nowLevelLabel.text = nowLevel.ToString() + "/" + this.maxLevel.ToString();

		this.lovePlus.text = "+" + lovePlus;
		this.love.text = string.Empty + love;
		this.loveMax.text = string.Empty + loveMax;

		this.finishCallback = finishCallback;
		// isFirst paints the starting state without the sound or the callback.
		this.updateExp(0, true);
	}

	public void SetMvp()
	{
		mvpIcon.SetActive(true);
	}
}
