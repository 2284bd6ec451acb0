/*
 * Wraps BattleManager and ChipManager for scripted tutorial battles, exposing their flags as
 * properties and adding guide helpers that runnables call step by step. setChipTargetExchange and
 * the tapGuideStart overloads set up the expected action and show guides. waitTargetExchange,
 * tapGuideStopWait and waitNavigationTap then poll once per frame until that action happens.
 * navigationOpen and navigationClose toggle a collider and IsTapPossible, so tapNavigationEvent
 * can advance pages only after a navigation has finished opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBattleBase : MonoBehaviour {

	[SerializeField]
	protected BattleManager battleManager;
	[SerializeField]
	protected ChipManager chipManager;
	[SerializeField]
	protected TutorialNavigation navigation;
	[SerializeField]
	protected GrayOutController[] grayOutControllers;
	[SerializeField]
	private ColliderBehaviour collider;
	[SerializeField]
	protected TutorialBattleSupportObject support;
	[SerializeField]
	protected TutorialTapGuide tapGuide;
	[SerializeField]
	protected TutorialSlideGuide slideGuide;
	[SerializeField]
	protected TutorialArrow arrow;
	[SerializeField]
	protected bool isTapPossible;

	public TutorialNavigation Navigation{
		get{return (navigation);}
	}

	public bool IsStop{
		get{return battleManager.IsPhaseStop;}
		set{battleManager.IsPhaseStop = value;}
	}

	public GrayOutController[] GrayOutControllers
	{
		get{return grayOutControllers;}
	}

	public bool IsTapPossible{
		get{return isTapPossible;}
		set{isTapPossible = value;}
	}

	public BattleManager.GAME_PHASE NextPhase{
		set{battleManager.SetGamePhaseFromTutorial = value;}
	}

	public BattleManager.GAME_PHASE GamePhase
	{
		get{return battleManager.GamePhase;}
	}

	public TutorialBattleSupportObject Support
	{
		get{return support;}
	}

	public BattleManager.NotifyChangeGamePhaseEvent NotifyChangeEvent
	{
		set{battleManager.NotifyChangeEvent = value;}
	}

	public int WaveCount
	{
		get{return battleManager.WaveCountFromTutorial;}
		set{battleManager.WaveCountFromTutorial = value;}
	}

	public bool IsDontChipMovement
	{
		get{return chipManager.IsDontMovementChip;}
		set{chipManager.IsDontMovementChip = value;}
	}

	public TutorialArrow Arrow
	{
		get{return arrow;}
	}

	public bool IsHold
	{
		set{battleManager.IsHold = value;}
	}

	/// <summary>
	/// ChipManager is put in tutorial mode before BattleManager runs its tutorial setup.
	/// </summary>
	public void initialize(){
		
		chipManager.IsTutorial = true;
		battleManager.tutorialInitialize();
	}
	
	// ロード処理
	public IEnumerator loadCoroutine(string api_root, int[] chipPlacement) {
		yield return StartCoroutine(battleManager.tutorialLoadCoroutine(api_root, chipPlacement));
	}

	// タップナビゲーションイベント
	public void tapNavigationEvent(){

		
		// ナビゲーションの説明をタップで次へ
		if( IsTapPossible && Navigation.IsOpen && !Navigation.IsActive ) {
			// Advances only when tapping is allowed, the navigation is open and IsActive is false.
			// IsTapPossible becomes true only after navigationOpen's open coroutine has completed.
			Navigation.IsNextPage = true;
		}

	}

	// ゲームフェイズ変更通知イベント
	public void notifyChangeEvent(BattleManager.GAME_PHASE phase){
	}

	public void chipInitialize(int[] chip){
		chipManager.Initialize(chipManager.createChipMap(chip), null, null);
	}

	public void chipReload(){
		chipManager.ReloadChip();
	}

	public void chipDirectionRestriction(Vector2 direction){
		chipManager.DirectionRestriction = direction;
	}

	public void chipMovementRestriction(bool value){
		chipManager.IsMovementRestriction = value;
	}

	public void setTutorialByChipManager(bool value){
		chipManager.IsTutorial = value;
	}

	/// <summary>
	/// Sets the target cell and direction and turns on movement restriction. With isGuid, it
	/// replaces any exchange guide with a slide animation and a highlight on target and target +
	/// direction; for example, target (2,3) with direction (1,0) marks (2,3) and (3,3).
	/// </summary>
	public void setChipTargetExchange(Vector2 target, Vector2 direction, bool isGuid = true){

		chipManager.TargetPosition = target;
		chipManager.DirectionRestriction = direction;
		chipManager.IsMovementRestriction = true;
		if(isGuid){
			chipManager.RemoveExchangeGuide();
			chipOfSlideGuideStart(target,direction);
			chipManager.CreateSimpleGuide(new List<Vector2>{
				target,
				target + direction
			});
		}
	}

	public void createReloadChip(ChipManager.NextChipData[] reload){
		chipManager.createReloadChip(reload);
	}

	/// <summary>
	/// Unlocks chip movement, then checks once per frame. As soon as ChipManager clears
	/// IsMovementRestriction, movement is locked again and the slide guide stops. The loop keeps
	/// running until the restriction is off, CheckSubState passes and the state is STATE_USER; then
	/// the target and direction are reset and callBack runs.
	/// </summary>
	public IEnumerator waitTargetExchange(System.Action callBack = null) {

		chipManager.IsDontMovementChip = false;
		do {
			if(!chipManager.IsMovementRestriction){
				chipManager.IsDontMovementChip = true;
				slideGuideStop();
			}
			yield return null;
		} while (chipManager.IsMovementRestriction || !chipManager.CheckSubState() || chipManager.CurrentState != ChipManager.State.STATE_USER);

		chipManager.IsDontMovementChip = true;
		chipManager.TargetPosition = Vector2.zero;
		chipManager.DirectionRestriction = Vector2.zero;
		slideGuideStop();

		if (callBack != null){
			callBack();
		}
	}

	public BattleUnit getEnemyUnit(int index){
		return battleManager.getEnemyBattleUnitFromTutorial(index);
	}

	/// <summary>
	/// Clears IsEnemyTap so tapGuideStopWait waits for a new tap instead of returning on an earlier
	/// one; the two int overloads do not clear it.
	/// </summary>
	public void tapGuideStart(GameObject target){
		battleManager.IsEnemyTap = false;
		tapGuide.SetTarget(target);
	}

	public void tapGuideStart(GameObject target, Vector3 offset){
		battleManager.IsEnemyTap = false;
		tapGuide.SetTarget(target, offset);
	}

	public void tapGuideStart(int x, int y){
		tapGuide.SetTarget(chipManager.getChipPoisition(x,y).gameObject);
	}

	/// <summary>
	/// Unlike the overload without an offset, this one also replaces the exchange guide with a
	/// single-cell highlight at (x, y).
	/// </summary>
	public void tapGuideStart(int x, int y, Vector3 offset){
		chipManager.RemoveExchangeGuide();
		chipManager.CreateSimpleGuide(new List<Vector2>{
			new Vector2(x,y)
		});
		tapGuide.SetTarget(chipManager.getChipPoisition(x,y).gameObject, offset);
	}

	/// <summary>
	/// Polls IsEnemyTap once per frame. If the flag is still true from before, the wait ends
	/// immediately, releases the guide target and runs callBack.
	/// </summary>
	public IEnumerator tapGuideStopWait(System.Action callBack = null) {
		while(!battleManager.IsEnemyTap){
			yield return null;
		}

		tapGuide.ReleaseTarget();
		if (callBack != null){
			callBack();
		}
	}

	public void slideGuideStart(Vector3 from, Vector3 to, bool isForward = true){
		slideGuide.play(from,to,isForward);
	}

	/// <summary>
	/// Plays the slide guide from the chip at target to the chip at target + dir; the int casts
	/// truncate each component.
	/// </summary>
	public void chipOfSlideGuideStart(Vector2 target, Vector2 dir){
		slideGuide.play(
			chipManager.getChipPoisition((int)target.x, (int)target.y),
			chipManager.getChipPoisition((int)(target.x + dir.x), (int)(target.y + dir.y)),
			true);
		
	}

	public void slideGuideStop(){
		slideGuide.stop();
	}

	// ナビゲーションを開く
	public IEnumerator navigationOpen(bool isClear = true) {

		// When IsActive is true, this waits a single frame and then continues either way.
		if(Navigation.IsActive){
			yield return null;
		}

		IsTapPossible = false;
		collider.gameObject.SetActive(true);
		yield return StartCoroutine(Navigation.open(isClear));
		IsTapPossible = true;
		
	}

	// ナビゲーションを閉じる
	public IEnumerator navigationClose(bool isActive = false, bool isClear = true) {

		if(Navigation.IsActive){
			yield return null;
		}

		IsTapPossible = false;
		// Hiding the collider and clearing IsTapPossible before closing stops further page taps
		// during the close.
		collider.gameObject.SetActive(false);
		yield return StartCoroutine(Navigation.close(isActive, isClear));
	}

	// ナビゲーションのページ送りをまつ
	public IEnumerator waitNavigationTap() {

		// Returns as soon as IsNextPage is true; the flag is not reset here.
		while(!navigation.IsNextPage){
			yield return null;
		}
	}
}
