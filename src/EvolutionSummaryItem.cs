/*
 * Holds one evolution recipe together with its base card icon, material icon objects and gold
 * label. AfterManageID, RecipeId, State and getGold read the recipe directly, so _Recipe must be
 * assigned before they are used. It also runs a looping text tween coroutine that playAnimation
 * restarts and stopAnimation cancels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvolutionSummaryItem : MonoBehaviour {

	[SerializeField]
	private GameObject	materialRoot;
	public GameObject baseIcon;
	public List<GameObject> materialList;
	public UILabel gold;

	private Recipe recipe;
    public Recipe _Recipe {
        get {
            return recipe;
        }

        set { this.recipe = value; }
	}

	public MenuCardParam evolutionCardParam;

	public AppDefine.EvolutionType state;

	public ulong AfterManageID
	{
		get{
			return recipe.afterManageId;
		}
	}

	public int RecipeId
	{
		get { return this.recipe.recipeId;}
	}

	public AppDefine.EvolutionType State 
	{
		get { return this.recipe.state; }
		// Writes into the Recipe object itself, so every holder of that recipe sees the new state.
		set { this.recipe.state = value; }
	}
    
	private void Awake() {
	}

    [SerializeField]
	private IconCardParameter baseCardParam;
    [SerializeField]
    private MultiTweenerController textTweener;

	public void setEvolutioncardParam(MenuCardParam param)
	{
		evolutionCardParam = param;
	}

	public MenuCardParam getBasecardParam()
	{
		// Returns null when no IconCardParameter is assigned.
		if (baseCardParam != null) {
			return baseCardParam.getMenuCardParam();
		}
		return null;
	}
	public MenuCardParam getEvolutioncardParam()
	{
		return evolutionCardParam;
	}

	public void setGold(bool isColor = false)
	{
		if (gold == null) {
			return;
		}
		if (isColor) {
			// The [ff0000] and [-] pair is NGUI color markup that shows the price in red.
			gold.text = "必要なゴールド: [ff0000]" + getGold().ToString() + "[-]";
		} else {
			gold.text = "必要なゴールド: " + getGold().ToString();
		}
	}
    public int getGold() {
        return this.recipe.price;
    }

	public GameObject getBase()
	{
		return this.baseIcon;
	}

	public List<GameObject> getMaterialList()
	{
		return this.materialList;
	}

	public GameObject getMaterial(int index)
	{
		// An index outside the list gives null instead of an exception.
		if (index >= materialList.Count || index < 0) {
			return null;
		}
		return this.materialList[index];
	}
	
	private IEnumerator useCoroutine = null;

	public IEnumerator textAnimation()
	{
		// Restarts the tween from the beginning for as long as the object stays active; the check
		// follows each playback, so it plays at least once.
		do
		{
			textTweener.ResetToBeginning();
			textTweener.Play(true);
			yield return StartCoroutine(textTweener.WaitTween());
		}while(gameObject.activeSelf);
	}
	
	public void playAnimation()
	{
		// Stopping first keeps only one loop running when this is called repeatedly.
		stopAnimation();
		useCoroutine = textAnimation();
		StartCoroutine(useCoroutine);
	}
	
	public void stopAnimation()
	{
		if (useCoroutine != null) {
			StopCoroutine(useCoroutine);
		}
		useCoroutine = null;
	}
}
