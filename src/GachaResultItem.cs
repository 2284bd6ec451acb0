/*
 * One icon on the result screen together with its reveal animation. Awake freezes the Animator at
 * speed 0 and hides the result texture, the sprite and the NEW marker. startAnimation plays the
 * rarity sound and sets the speed to 1, while finished shows the result icon directly. The end of
 * the reveal is reported through animetionFinishedCoroutine to the GachaResult callback, with the
 * index GachaResult assigned, and isAnimationFinish blocks a second report.
 */
using System.Collections;
using UnityEngine;

public class GachaResultItem : MonoBehaviour
{
	private GachaResult.onAnimationFinishedCall onAnimationFinishedCallFunc;

	[SerializeField]
	private GameObject animationObject;

	[SerializeField]
	private GameObject resultNewIcon;

	[SerializeField]
	private CardTexture resultCardTexture;

	[SerializeField]
	private UITexture resultIconTexture;

	[SerializeField]
	private UISprite resultIconSprite;

	[SerializeField]
	private GameObject newIcon;

	[SerializeField]
	private CardTexture cardTexture;

	[SerializeField]
	private UISprite boxicon;

	[SerializeField]
	private UISprite iconSprite;

	[SerializeField]
	private UITexture characterIcon;

	[SerializeField]
	private UISprite boxIcon;

	private bool isTweenFinish;

	private bool isAnimationFinish;

	private int index;

	private bool isNewAnimation;

	private bool isAnimationSkipEnamble;

	private Animator animator;

	private string animSE = "SE_Result1";

	public GachaResult.onAnimationFinishedCall OnAnimationFinishedCallFunc
	{
		set
		{
			onAnimationFinishedCallFunc = value;
		}
	}

	public int Index
	{
		set
		{
			index = value;
		}
	}

	public bool IsNewAnimation
	{
		set
		{
			isNewAnimation = value;
		}
	}

	public bool IsAnimationSkipEnamble
	{
		get
		{
			return isAnimationSkipEnamble;
		}
	}

	public void hiddenNewIcon()
	{
		newIcon.SetActive(false);
		resultNewIcon.SetActive(false);
	}

	public void showNewIcon()
	{
		newIcon.SetActive(true);
		resultNewIcon.SetActive(true);
	}

	public void loadIcon(string resource, int rare)
	{
		StartCoroutine(cardTexture.Load(resource, CardTexture.CardType.Battle, true));
		StartCoroutine(resultCardTexture.Load(resource, CardTexture.CardType.Battle, true));
		setRarityIcon(rare);
	}

	public void setAtlas(UIAtlas atlas, string spriteName, int rare)
	{
		iconSprite.atlas = atlas;
		iconSprite.spriteName = spriteName;
		resultIconSprite.atlas = atlas;
		resultIconSprite.spriteName = spriteName;
		setRarityIcon(rare);
	}

	public void setRarityIcon(int rare)
	{
		// Rarity pairs map to a frame and a sound: 0-1 gives charaN with SE_Result1; 2-3 gives
		// charaR, 4-5 charaSR and 6-7 charaSSR, each with SE_Result2-2. Any other value leaves
		// both unchanged, and GachaResult passes 0 for every item.
		switch (rare)
		{
		case 2:
		case 3:
			boxicon.spriteName = "charaR";
			animSE = "SE_Result2-2";
			break;
		case 4:
		case 5:
			boxicon.spriteName = "charaSR";
			animSE = "SE_Result2-2";
			break;
		case 6:
		case 7:
			boxicon.spriteName = "charaSSR";
			animSE = "SE_Result2-2";
			break;
		case 0:
		case 1:
			boxicon.spriteName = "charaN";
			animSE = "SE_Result1";
			break;
		}
	}

	public void onTweenFinishd()
	{
		isTweenFinish = false;
	}

	private void Awake()
	{
		animator = animationObject.GetComponent<Animator>();
		animator.speed = 0f;
		resultIconTexture.alpha = 0f;
		// Unity's bool conversion is false for a missing or destroyed sprite, so icons without one
		// skip this step.
		if ((bool)resultIconSprite)
		{
			resultIconSprite.alpha = 0f;
		}
		resultNewIcon.SetActive(false);
	}

	public void startAnimation()
	{
		MBEDebug.Log("@ startAnimation");
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(animSE, 0.5f, 0f, false);
		animator.speed = 1f;
	}

	public void finished()
	{
		animationObject.SetActive(false);
		resultIconTexture.alpha = 1f;
		if ((bool)resultIconSprite)
		{
			resultIconSprite.alpha = 1f;
		}
		if (isNewAnimation)
		{
			// The NEW marker appears only for icons flagged as new.
			resultNewIcon.SetActive(true);
		}
	}

	public void onAnimationSkipEnable()
	{
		MBEDebug.Log("@ onAnimationSkipEnable");
		isAnimationSkipEnamble = true;
	}

	public void animationCheck()
	{
		// For icons without the NEW animation, the end is reported 0.5 s after this call; new
		// icons wait for onAnimationFinished instead.
		if (!isAnimationFinish)
		{
			if (!isNewAnimation)
			{
				StartCoroutine(animetionFinishedCoroutine(0.5f));
				isAnimationFinish = true;
			}
		}
	}

	public void animationSkip()
	{
		MBEDebug.Log("@ animationSkip");
		if (!isAnimationFinish)
		{
			// A skip reports sooner, after 0.1 s, and with isSkip set to true.
			StartCoroutine(animetionFinishedCoroutine(0.1f, true));
			isAnimationFinish = true;
		}
	}

	public void onAnimationFinished()
	{
		if (!isAnimationFinish)
		{
			// Stops the animator for every icon but reports only for new ones; the others report
			// through animationCheck.
			animator.speed = 0f;
			if (isNewAnimation)
			{
				StartCoroutine(animetionFinishedCoroutine(0.5f));
				isAnimationFinish = true;
			}
		}
	}

	public IEnumerator animetionFinishedCoroutine(float wait = 0f, bool isSkip = false)
	{
		// wait defaults to 0, and the report is dropped if no callback was set.
		yield return new WaitForSeconds(wait);
		if (onAnimationFinishedCallFunc != null)
		{
			onAnimationFinishedCallFunc(index, isSkip);
		}
	}
}
