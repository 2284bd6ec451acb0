/*
 * Runs the deck character-selection screen, which edits the slots of one deck held in the static
 * s_SelectDeck and then returns to the deck edit scene. DeckEdit_CharSelectScene loads icon
 * atlases for each distinct resource of the owned cards. It then shows either the individual panel
 * or the together panel, depending on the static isIndividual flag, and restores that panel's
 * saved sort settings. CharSelect_TogetherPanal mirrors the deck slots as icons and fills the
 * first empty icon with each picked card. It copies the icons back into s_SelectDeck in
 * pushOKButton, which refuses while icon 0 is empty. Edits mark the deck as changed, and
 * sendDeckEditData posts the deck only when it is so marked, while the isTransforme flag drops a
 * second scene change requested during one already running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Icon i stands for deck slot i; the card shown by each icon is held in its IconCardParameter, not
/// in the deck, until pushOKButton copies it over.
/// </summary>
public class CharSelect_TogetherPanal:MonoBehaviour {
	public IconAtlasLoader iconAtlasLoader;
	public CharSelect_Together together;
	public UIAtlas defaultIconAtlas;
	public UILabel costLabel;
	public List<GameObject> iconList;
	public PopupSimple popupWindow;

	/// <summary>
	/// Index of the first empty icon, recomputed by settingSelectSlot after every change; -1 when
	/// every icon holds a card.
	/// </summary>
	private int nowSelectSlot;

	public void initialize(){
		DeckEdit_CharSelectScene.SelectDeck deck = DeckEdit_CharSelectScene.s_SelectDeck;
		Slot[] slots = deck.Slots;
		if (slots == null) {
			MBEDebug.LogError( "SelectDeckSlots in null " );
		}
		// The loop indexes iconList by slot number, so iconList needs at least as many entries as
		// the deck has slots.
		for(int i = 0; i < slots.Length; i++){
			MenuCardParam cardParam = GameDataCache.getMenuCardParamByInstanceId( slots[ i ].instance_id );
			IconBase icon = iconList[ i ].GetComponent< IconBase >();
			IconCardParameter iconCardParameter = iconList[i].GetComponent<IconCardParameter>();
			// A slot whose instance id matches no cached card shows the empty frame and holds no
			// card.
			if (cardParam == null) {
				icon.setAtlas( defaultIconAtlas, "noneframe" );
				iconCardParameter.setMenuCardParam( null );
			}
			else {
				icon.setAtlas( iconAtlasLoader.AtlasFromCardName( cardParam.resource ),cardParam.resource+"_iconlist" );
				iconCardParameter.setMenuCardParam( cardParam );
			}
			// Touch callbacks are routed by method name to this panel's shortTouchEvent and
			// longTouchEvent.
			icon.setTouchEvent( "shortTouchEvent","longTouchEvent",gameObject );
		}
		resetParameter();
	}

	/// <summary>
	/// Tapping an icon empties it; resetParameter then redraws it as an empty frame, moves the
	/// highlight to the first empty icon and updates the cost, and the together list refreshes its
	/// icons.
	/// </summary>
	public void shortTouchEvent(GameObject obj){
		obj.GetComponent<IconCardParameter>().setMenuCardParam( null );
		resetParameter();
		together.iconSetting();
	}

	public void longTouchEvent(GameObject obj){
		shortTouchEvent( obj );
	}

	public void allRemove(){
		foreach (var icon in iconList) {
			IconCardParameter iconCardParameter = icon.GetComponent<IconCardParameter>();
			iconCardParameter.setMenuCardParam( null);
		}
		resetParameter();
	}

	/// <summary>
	/// Acts as a toggle: if the card's instance id already sits in an icon, that icon is emptied
	/// and nothing is placed; otherwise the card goes into the first empty icon. Example: with
	/// icons [A, empty, B], picking B empties icon 2, while picking C fills icon 1.
	/// </summary>
	public void setSlot(MenuCardParam inParam){
		bool isLeader = false;
		for(int i = 0; i < iconList.Count; i++){
			MenuCardParam param = iconList[ i ].GetComponent<IconCardParameter>().getMenuCardParam( );
			if (param == null)
					continue;
			if (param . instanceId == inParam.instanceId) {
				isLeader = true;
				iconList[i].GetComponent<IconCardParameter>().setMenuCardParam( null );
				break;
			}
		}
		// Placing relies on nowSelectSlot pointing at an empty icon; settingSelectSlot leaves it
		// at -1 when all icons are filled.
		if(!isLeader){
			iconList[ nowSelectSlot ].GetComponent<IconCardParameter>().setMenuCardParam( inParam );
			IconBase Icon =  iconList[ nowSelectSlot ].GetComponent< IconBase >();
			Icon.setAtlas( iconAtlasLoader.AtlasFromCardName( inParam.resource ),inParam.resource+"_iconlist" );
			Icon.setAttribute( IconAttribute.AttributeType.SELECT ,false);
		}
		resetParameter();
	}

	/// <summary>
	/// Fades out, waits for the fade to finish, clears DeckEditScene's send and online flags, then
	/// queues the DeckEdit scene.
	/// </summary>
	public IEnumerator changeDeckEditScene(){
		OverlayUIController.FadeOut( 0.3f,0,0,0,1f,true );
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		DeckEditScene.isSend = false;
		DeckEditScene.isOnline = false;
		SceneManager.Instance.SetNextSceneOnCache( "DeckEdit",true );
	}

	public void pushOKButton(){
		if (getLeader () == null) {
			popupWindow.Open();
			return;
		}
		for( int i = 0; i < iconList.Count; i++){
			IconCardParameter iconParam = iconList[ i ].GetComponent< IconCardParameter >();
			MenuCardParam cardParam = iconParam.getMenuCardParam();
			// selectSlot has to come first because setCharacter writes to whichever slot is
			// selected; an empty icon writes id 0, and every write marks the deck as being edited.
			DeckEdit_CharSelectScene.s_SelectDeck.selectSlot( i );
			DeckEdit_CharSelectScene.s_SelectDeck.setCharacter( cardParam == null ? 0 : ( ulong )cardParam.instanceId );
		}
		StartCoroutine( together.changeDeckEditScene( true ) );
	}


	/// <summary>
	/// Stops at the first icon whose id differs from the stored slot. As a side effect, it leaves
	/// s_SelectDeck's selected slot at the last index compared. Example: icons [A, empty] against
	/// stored [A, B] reach slot 1, compare B with 0 and return true.
	/// </summary>
	public bool isChange(){
		bool isChange = false;
		for(int i = 0; i < iconList.Count; i++){
			IconCardParameter iconParam = iconList[ i ].GetComponent< IconCardParameter >();
			MenuCardParam cardParam = iconParam.getMenuCardParam();
			DeckEdit_CharSelectScene.s_SelectDeck.selectSlot( i );
			ulong instanceId = ( cardParam == null ) ? 0 : ( ulong )cardParam.instanceId;
			if(DeckEdit_CharSelectScene.s_SelectDeck.SelectSlot.instance_id != instanceId){
				isChange = true;
				break;
			}
		}
		return isChange;
	}

	/// <summary>
	/// Empty icons add nothing; example: icons with costs 5 and 8 plus one empty icon give 13.
	/// </summary>
	public int costCalculation(){
		int retCost = 0;
		for(int i = 0; i < iconList.Count; i++){
			MenuCardParam param = iconList[ i ].GetComponent<IconCardParameter>().getMenuCardParam( );
			if (param == null)
				continue;
			retCost += param.cost;
		}
		return retCost;
	}

	/// <summary>
	/// Icon 0 is the leader; null when it is empty.
	/// </summary>
	public MenuCardParam getLeader(){
		return iconList[ 0 ].GetComponent<IconCardParameter>().getMenuCardParam( );
	}

	public List< MenuCardParam > getMenuCardParamList(){
		List<MenuCardParam> paramList = new List<MenuCardParam>();
		foreach (var icon in iconList) {
			MenuCardParam param = icon.GetComponent<IconCardParameter>().getMenuCardParam( );
			if (param != null)
				paramList.Add( param );
		}
		return paramList;
	}

	/// <summary>
	/// Also returns true when iconList is empty.
	/// </summary>
	public bool isFullSet(){
		for(int i = 0; i < iconList.Count; i++){
			MenuCardParam param = iconList[ i ].GetComponent<IconCardParameter>().getMenuCardParam( );
			if (param == null) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Clears every highlight, redraws empty icons as the empty frame, and highlights only the
	/// first empty icon.
	/// </summary>
	void settingSelectSlot(){
		nowSelectSlot = -1;
				bool isStop = false;
		for(int i = 0; i < iconList.Count; i++){
			IconBase Icon =  iconList[ i ].GetComponent< IconBase >();
			MenuCardParam param = iconList[ i ].GetComponent<IconCardParameter>().getMenuCardParam( );
			if (param == null) {
				Icon.setAtlas( defaultIconAtlas, "noneframe" );
				Icon.setAttribute( IconAttribute.AttributeType.SELECT ,false);
				isStop = true;
			}else{
				Icon.setAttribute( IconAttribute.AttributeType.SELECT ,false);
			}
			
			// isStop stays true after the first empty icon, but nowSelectSlot is set on that first
			// hit, so only one icon is highlighted. Example: [A, empty, empty] gives nowSelectSlot
			// 1.
			if( (nowSelectSlot < 0) && isStop){
				nowSelectSlot = i;
				Icon.setAttribute( IconAttribute.AttributeType.SELECT ,true);
			}
		}
	}

	void resetParameter(){
		settingSelectSlot();
		setCostLabel();
	}

	void setCostLabel(){
		// Shows the total cost against the user's deck cost limit, such as 13/40 when deckCost is
		// 40.
		costLabel.text = costCalculation().ToString( ) + "/" + GameDataCache.GUserStatus.deckCost;
	}
}

public class DeckEdit_CharSelectScene:Scene {

	/// <summary>
	/// Instance id 0 marks an empty slot.
	/// </summary>
	private const ulong INSTANCE_ID_EMPTY = 0;

	public IconAtlasLoader iconAtlasLoader;
	public SortPopupWindow sortWindow;
	public CharSelect_Individual individual;
	public CharSelect_Together together;

	[ SerializeField ]
	private GameObject RemoveButton;
	[SerializeField]
	private CharSelect_ChangeWindow changeWindow;
	[SerializeField]
	private CharSelect_PossessionCount possessionCount;

	/// <summary>
	/// Set while returnDeckEditScene or changeDetailScene is running, so that a second request is
	/// dropped.
	/// </summary>
	private bool isTransforme = false;
	/// <summary>
	/// isDetail and selectIcon remember the icon the detail screen was opened from, so
	/// NotifyChanged can refresh it.
	/// </summary>
	private bool isDetail = false;
	private IconBase selectIcon;

	/// <summary>
	/// Static, so the chosen mode outlives this scene instance; it decides which panel
	/// LoadCoroutine and EndCoroutine drive.
	/// </summary>
	public static bool isIndividual = true;

	[System.Serializable]
	public class SelectDeck{
		private DeckEditData.DeckDeta deckData;
		private const int READERSLOT = 0;
		private int selectSlotID = 0;
			public void setCharacter(ulong instanceId) {
			SelectSlot.instance_id = instanceId;
			// Slot status becomes 0 for the empty id and 1 for any other id.
			SelectSlot.status = instanceId == INSTANCE_ID_EMPTY ? 0 : 1;
			deckData.editingStatus = true;
		}
		public void setDeck(DeckEditData.DeckDeta deck){
			deckData = deck;
			// Loading a deck always resets the selection to the leader slot.
			selectSlotID = READERSLOT;
		}
		/// <summary>
		/// 指定したスロットをセット
		/// </summary>
		/// <returns><c>true</c>, if slot was selected, <c>false</c> otherwise.</returns>
		/// <param name="number">Number.</param>
		public bool selectSlot(int number){
			// Out-of-range numbers keep the previous selection and return false.
			if(deckData.deck.slots.Length <= number || 0 > number){
				return false;
			}
			selectSlotID = number;
			return true;
		}

		public bool IsLeader(ulong instanceId){
			// An id of 0 also matches when the leader slot is empty.
			return instanceId == deckData.deck.slots[READERSLOT].instance_id ? true : false;
		}

		public bool IsLeader(){
			return selectSlotID == READERSLOT;
		}

		public DeckEditData.DeckDeta Deck {
			get { return deckData; }
		}

		public Slot SelectSlot {
			get { return deckData.deck.slots[selectSlotID]; }
		}

		public Slot[] Slots {
			get { return deckData.deck.slots; }
		}

		public int SelectSlotID {
			get { return selectSlotID; }
		}

		public int DeckType{
			get { return deckData.deck.deckType; }
		}
		public bool isDeckEdit{
			get { return deckData.editingStatus; }
		}

	}
	/// <summary>
	/// Shared static that the panels read and write; every accessor dereferences deckData, so
	/// setDeck has to run before use.
	/// </summary>
	public static SelectDeck s_SelectDeck = new SelectDeck();
	protected sealed override void Initialize(){
		SceneManager.Instance.SetAdditiveScene( "headerandfooter" );
		QuestManager.Instance.NewGetFlagClearFlag = true;
		individual.setSortAlgorithm();
		together.setSortAlgorithm();

	}

	public override void onCreateHeaderAndFooter( ){
		string[ ] Messages = new string[ 1 ];
		// Header prompt asking the player to pick characters for the deck.
		Messages[ 0 ] = "デッキに入れる家電少女を選択してください。";
		HeaderAndFooterScene headerFooterScene = SceneManager.Instance.getHeaderFooterScene( );
		if (headerFooterScene != null) {
			headerFooterScene.setNavigateMessage( Messages );
		}
	}

	public override void NotifyChanged(){
		onCreateHeaderAndFooter();
		OverlayUIController.FadeIn(0.3f);
		// After a detail visit, re-reads lock_status and redraws the lock mark on the icon the
		// visit started from, then clears that memory.
		if(isDetail){
			if(selectIcon != null){
				IconCardParameter iconCardParameter = selectIcon.gameObject.GetComponent<IconCardParameter>();
				MenuCardParam param = iconCardParameter == null ? null : iconCardParameter.getMenuCardParam();
				if (param != null) {
					selectIcon.setAttribute( IconAttribute.AttributeType.LOCK, param.lock_status == 1 );
				}
				selectIcon = null;
			}
			isDetail = false;
		}
	}
	public void pushSortButton(){
		sortWindow.Open();
	}
	protected sealed override IEnumerator LoadCoroutine(){
		List<string> resourceNames = new List<string>();
		// Gathers each distinct resource name once, so every atlas is requested only once.
		foreach (KeyValuePair<ulong, MenuCardParam> kvp in GameDataCache.cardInventorySlots)
		{
			if (!resourceNames.Contains(kvp.Value.resource))
			{
				resourceNames.Add(kvp.Value.resource);
			}
		}
		// Waits for every atlas before either panel is initialized or animated in.
		yield return StartCoroutine( iconAtlasLoader.LoadAtlas( resourceNames.ToArray( ) ) );
		possessionCount.SetLimit( GameDataCache.GUserStatus.inventoryMaxSlot);
		possessionCount.SetTotal( GameDataCache.cardInventorySlots.Count);

		if (isIndividual) {
			individual.gameObject.SetActive(true);
			together.gameObject.SetActive(false);

			// The saved sort type and order default to creation time and ZA_OR_HIGHER_VALUE_LAST;
			// the individual and together modes keep separate keys.
			int sortType = PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_DECK_EDIT_INDIVIDUAL_TYPE.ToString(), (int)MenuCardParam.SortType.BY_CREATE_TIME);
			int orderType = PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_DECK_EDIT_INDIVIDUAL_ORDER.ToString(), (int)MenuCardParam.SortOrder.ZA_OR_HIGHER_VALUE_LAST);

			sortWindow.Runnable = individual;
			sortWindow.initialize( orderType,sortType );

			yield return StartCoroutine(individual.initialize(this));
			yield return StartCoroutine(individual.tweenPlay(true));
		}
		else {
			together.gameObject.SetActive(true);
			individual.gameObject.SetActive(false);

			int sortType = PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_DECK_EDIT_TOGETHER_TYPE.ToString(), (int)MenuCardParam.SortType.BY_CREATE_TIME );
			int orderType = PlayerPrefs.GetInt(AppDefine.PLAYERPREFS_KEYS.SORT_DECK_EDIT_TOGETHER_ORDER.ToString(), (int)MenuCardParam.SortOrder.ZA_OR_HIGHER_VALUE_LAST );

			sortWindow.Runnable = together;
			sortWindow.initialize( orderType,sortType );

			yield return StartCoroutine(together.initialize(this));
			yield return StartCoroutine(together.tweenPlay(true));
		}
		// Buttons are enabled only after loading and the intro tween finish.
		fButtonEnable = true;
	}

	/// <summary>
	/// Closes the change window, fades and tweens out the active panel, and clears the atlases
	/// last, so icons keep their images while the tween plays.
	/// </summary>
	protected sealed override IEnumerator EndCoroutine() {
		changeWindow.SelectData = null;
		changeWindow.gameObject.SetActive(false);
		OverlayUIController.FadeOut(0.15f, 0f, 0f, 0f, 1f, true);

		if (isIndividual) {
			yield return StartCoroutine(individual.tweenPlay(false));
		}
		else {
			yield return StartCoroutine(together.tweenPlay(false));
		}
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		iconAtlasLoader.ClearAtlas();
	}

	public void OnTouchReturnButton() {
		if (isIndividual) {
			StartCoroutine(returnDeckEditScene(false));
		}else{
			// With unsaved icon changes, the together panel handles the return instead.
			if (together.isChange()) {
				together.pushReturnButton();
				return;
			}
			StartCoroutine(returnDeckEditScene(false));
		}
	}
	/// <summary>
	/// Empties whichever deck slot is currently selected, then returns with a send.
	/// </summary>
	private void OnTouchRemoveButton() {
		DeckEditScene.isOnline = false;
		DeckEditScene.isSend = false;
		s_SelectDeck.setCharacter(INSTANCE_ID_EMPTY);
		StartCoroutine(returnDeckEditScene(true));
	}

	public IEnumerator returnDeckEditScene(bool isSend){
		if (isTransforme) {
			MBEDebug.LogWarning ("isTransforme");
			yield break;
		}

		isTransforme = true;
		// Only a send-requested return posts the deck before the DeckEdit scene is queued.
		if (isSend) {
			yield return StartCoroutine(sendDeckEditData());
		}

		SceneManager.Instance.SetNextSceneOnCache( "DeckEdit" ,true);
		isTransforme = false;
	}

	/// <summary>
	/// Sends nothing unless the deck is marked as being edited.
	/// </summary>
	private IEnumerator sendDeckEditData() {
		string message = string.Empty;
		int count = 0;
		bool sendFlag = false;
		if (s_SelectDeck.Deck.editingStatus) {
			count++;
			message = s_SelectDeck.Deck.sendMessage();
			sendFlag = true;
		}

		if (!sendFlag) {
			MBEDebug.LogWarning("not send");
			yield break;
		}
		MBEDebug.Log( "deck edit send" );
		// Example: a sendMessage result of X becomes "1,X"; count can only be 1 here.
		message = count.ToString() + ',' + message;
		yield return StartCoroutine(VoltAPI.getInstance.sendDeckEdit(message, new List< DeckEditData.DeckDeta >(){s_SelectDeck.Deck})); 
		
		// The editing mark is reset only after the API coroutine has finished.
		s_SelectDeck.Deck.editingReset();
	}

	public IEnumerator changeDetailScene(MenuCardParam menuCardParam, GameObject obj){
		if (isTransforme) {
			yield break;
		}
		isDetail = true;
		isTransforme = true;
		// Tells the detail scene to come back here; NotifyChanged uses isDetail to refresh the
		// icon afterwards.
		CharacterDetailScene.backSceneName = "DeckEdit_CharacterSelect" ;
		CharacterDetailScene.s_MenuCardParam = menuCardParam;
		OverlayUIController.FadeOut( 0.15f, 0f, 0f, 0f, 1f, false );
		yield return StartCoroutine(SingletonMonoBehaviour<OverlayUIController>.Instance.waitFade());
		selectIcon = obj.GetComponent<IconBase>();
		SceneManager.Instance.SetNextSceneOnCache("CharacterDetail", false);
		isTransforme = false;
	}
}
