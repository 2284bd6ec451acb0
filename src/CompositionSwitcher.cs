/*
 * Switches the power-up screen between its four panels (base selection, stand-by, materials
 * selection and result) by activating one and deactivating the others; allActive turns all four
 * on. The switch to stand-by is delayed through closeTransition, so part of the base panel's close
 * animation plays first. The InitializeAndActive variants also call each panel's initialize.
 */
using System.Collections;
using UnityEngine;

public class CompositionSwitcher : MonoBehaviour
{
    /// <summary>
    /// 素材一覧画面
    /// </summary>
    public CompositionBaseSelect baseSelect;

    public CompositionStanby stanby;

    public CompositionMaterialsSelect materialsSelect;

    public CompositionResult result;

    /// <summary>
    /// baseSelectのみActive
    /// </summary>
    public void baseSelectActive()
    {
		this.baseSelect.gameObject.SetActive(true);
		this.stanby.gameObject.SetActive(false);
		this.materialsSelect.gameObject.SetActive(false);
        this.result.gameObject.SetActive(false);
    }
	
	public void baseSelectinitializeAndActive()
	{
		// materialsSelect is activated only so it can be initialized; baseSelectActive hides it
		// again right after.
		this.materialsSelect.gameObject.SetActive(true);
		this.materialsSelect.initialize();
		
		this.baseSelectActive();
		
		this.baseSelect.initialize();
		
		this.baseSelect.GetComponent<MultiTweenerController>().Play(true);
	}
	
	
    
    IEnumerator closeTransition( EventDelegate.Callback onFinish = null )
    {
		// After the delay, every other panel is hidden, stanby is shown with its open tween, and
		// onFinish runs last.
		yield return new WaitForSeconds( 0.5f ); // baseSelect の close アニメーションの半分の時間

		this.baseSelect.gameObject.SetActive(false);
		this.materialsSelect.gameObject.SetActive(false);
		this.result.gameObject.SetActive(false);
		
        this.stanby.gameObject.SetActive(true);
        this.stanby.GetComponents<MultiTweenerController>()[0].Play(true);
		
		if( onFinish != null )
			onFinish();
	}
    
    /// <summary>
    /// stanbyのみActive
    /// </summary>
    public void stanbyActive()
    {
        // ディレイを掛ける
        this.StartCoroutine( this.closeTransition() );
    }
	
	public void stanbyInitializeAndActive()
	{
		// stanby.initialize runs as onFinish, so only after the stand-by panel is active.
		this.StartCoroutine( this.closeTransition( () =>
		{
			this.stanby.initialize();
		} ) );
	}
	
    
    /// <summary>
    /// materialsSelectのみActive
    /// </summary>
    public void materialsSelectActive()
    {
        this.baseSelect.gameObject.SetActive(false);
		this.stanby.gameObject.SetActive(false);
        this.result.gameObject.SetActive(false);
		
		this.materialsSelect.gameObject.SetActive(true);
    }
	
	public void materialsSelectInitializeAndActive()
	{
		// The panel is activated before initialize is called on it.
		this.materialsSelectActive();
		this.materialsSelect.initialize();
	}
    
    /// <summary>
    /// resultのみActive
    /// </summary>
    public void resultActive()
    {
        this.baseSelect.gameObject.SetActive(false);
		this.stanby.gameObject.SetActive(false);
		this.materialsSelect.gameObject.SetActive(false);
		
        this.result.gameObject.SetActive(true);
    }

    public IEnumerator resultInitializeAndActive()
    {
        this.resultActive();
        // Waits one frame after the panels switch before result.initialize runs.
        yield return null;
        yield return this.StartCoroutine( this.result.initialize() );
    }
    
    /// <summary>
    /// すべてActive
    /// </summary>
    public void allActive()
    {
        this.baseSelect.gameObject.SetActive(true);
        this.stanby.gameObject.SetActive(true);
        this.materialsSelect.gameObject.SetActive(true);
        this.result.gameObject.SetActive(true);
    }

    
}
