/*
 * Scripts the first tutorial battle as coroutines and callbacks. loadCoroutine starts the tutorial
 * and quest, loads the stage with a fixed chip layout and hides the gray-out panels. tutorialStart
 * then runs three navigation passes separated by waveExchangeWait. The pages of the first two
 * passes call navigationNotificationByWave1 or 2, which reshape the two panels, move the arrow and
 * launch scripted chip swaps. Phase changes arrive through battleBase.NotifyChangeEvent and reopen
 * navigation. The page field carries the last page shown to notifyChangeEventWave2, and
 * isPhaseExchange signals a new player turn to waveExchangeWait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialFirstBattleRunnable : TutorialBattleRunnable
{
	#region

	/// <summary>
	/// notifyChangeEventWaveExchange sets this at the next player turn; waveExchangeWait clears it
	/// and then polls it.
	/// </summary>
	[SerializeField]
	private bool isPhaseExchange = false;
	/// <summary>
	/// Last navigation page index passed to either page callback; notifyChangeEventWave2 branches
	/// on it.
	/// </summary>
	[SerializeField]
	private int page = 0;

	#endregion
#region

	/// <summary>
	/// Passed to battleBase.loadCoroutine with chipPlacement; the start route below goes to
	/// startTutorialQuest, which runs first.
	/// </summary>
	public const string API_ROOT_STAGE_DATA = "tutorial/get_battle_data";
	public const string API_ROOT_START_BATTLE = "tutorial/stage_tutorial_battle";

#endregion

	#region initialize tutorial data
	// create area
	private readonly int[] chipPlacement = new int[]{
		0,5,0,0,1,//#0
		2,4,3,3,4,//#1
		2,5,3,0,4,//#2
		2,1,3,4,1,//#3
		5,0,3,0,3,//#4
		2,4,2,2,5,//#5
		1,4,0,3,0,//#6
		1,3,0,2,2,//#7
		3,5//#8
	};

	// player reload chip target area
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE1_1 = new Vector2( 0f, 5f );
	/// <summary>
	/// Each target goes to setChipTargetExchange together with a direction, after the reload set
	/// with the same suffix has been created.
	/// </summary>
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE1_2 = new Vector2( 3f, 5f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE1_3 = new Vector2( 6f, 2f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE1_4 = new Vector2( 5f, 3f );

	/// <summary>
	/// WAVE2_2 and WAVE2_4 name the same cell.
	/// </summary>
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE2_1 = new Vector2( 5f, 1f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE2_2 = new Vector2( 0f, 2f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE2_3 = new Vector2( 1f, 3f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE2_4 = new Vector2( 0f, 2f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE2_5 = new Vector2( 1f, 2f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE2_6 = new Vector2( 6f, 3f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE2_7 = new Vector2( 5f, 4f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE2_8 = new Vector2( 4f, 0f );
	private readonly Vector2 CHIP_PLAYER_TARGET_WAVE2_9 = new Vector2( 4f, 4f );

	// reload data
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE1_1 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 0, 1, 6 ),
		new ChipManager.NextChipData( 4, 2, 6 ),
		new ChipManager.NextChipData( 3, 3, 6 ),
	};
	/// <summary>
	/// Each set is handed to createReloadChip just before the matching target exchange. Most sets
	/// hold three entries; WAVE2_8 holds seven and WAVE2_9 four.
	/// </summary>
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE1_2 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 0, 3, 6 ),
		new ChipManager.NextChipData( 0, 3, 7 ),
		new ChipManager.NextChipData( 5, 3, 8 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE1_3 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 3, 3, 6 ),
		new ChipManager.NextChipData( 2, 4, 6 ),
		new ChipManager.NextChipData( 3, 5, 6 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE1_4 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 3, 5, 6 ),
		new ChipManager.NextChipData( 0, 5, 7 ),
		new ChipManager.NextChipData( 5, 5, 8 ),
	};

	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE2_1 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 0, 3, 6 ),
		new ChipManager.NextChipData( 5, 4, 6 ),
		new ChipManager.NextChipData( 3, 5, 6 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE2_2 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 3, 1, 6 ),
		new ChipManager.NextChipData( 2, 2, 6 ),
		new ChipManager.NextChipData( 3, 3, 6 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE2_3 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 2, 0, 6 ),
		new ChipManager.NextChipData( 0, 0, 7 ),
		new ChipManager.NextChipData( 2, 0, 8 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE2_4 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 3, 0, 6 ),
		new ChipManager.NextChipData( 5, 0, 7 ),
		new ChipManager.NextChipData( 2, 0, 8 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE2_5 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 5, 2, 6 ),
		new ChipManager.NextChipData( 2, 3, 6 ),
		new ChipManager.NextChipData( 1, 4, 6 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE2_6 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 3, 4, 6 ),
		new ChipManager.NextChipData( 2, 5, 6 ),
		new ChipManager.NextChipData( 5, 6, 6 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE2_7 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 5, 5, 6 ),
		new ChipManager.NextChipData( 3, 5, 7 ),
		new ChipManager.NextChipData( 1, 5, 8 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE2_8 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 5, 0, 6 ),
		new ChipManager.NextChipData( 0, 1, 6 ),
		new ChipManager.NextChipData( 2, 2, 6 ),
		new ChipManager.NextChipData( 4, 3, 6 ),
		new ChipManager.NextChipData( 5, 4, 6 ),
		new ChipManager.NextChipData( 0, 5, 6 ),
		new ChipManager.NextChipData( 2, 6, 6 ),
	};
	private readonly ChipManager.NextChipData[] RELOAD_CHIP_DATA_WAVE2_9 = new ChipManager.NextChipData[]{
		new ChipManager.NextChipData( 1, 3, 6 ),
		new ChipManager.NextChipData( 0, 4, 6 ),
		new ChipManager.NextChipData( 3, 5, 6 ),
		new ChipManager.NextChipData( 2, 3, 7 ),
	};

	#endregion

	// フィールドパターンのバトルを生成する
	public override void initialize( TutorialBattleBase battleBase )
	{
		// The base runs first, then the navigation is set to PageFeedType.Manual with callbacks at
		// CallBackTiming.TapEnd, which drives the page handlers below.
		base.initialize( battleBase );

		// 次のシナリオに進む不都合を行うための処置
		battleBase.Navigation.PageFeedType = UISimpleMessageBox.PageFeedType.Manual;
		battleBase.Navigation.DisplayType = TextDisplayOperation.OperationType.Default;
		battleBase.Navigation.NotifyTiming = UISimpleMessageBox.CallBackTiming.TapEnd;
	}

	public override IEnumerator loadCoroutine()
	{
		// start tutorial
		yield return StartCoroutine( TutorialManager.tutorialStart() );
		// The tutorial and quest start must finish before the stage data loads.
		yield return StartCoroutine( startTutorialQuest( API_ROOT_START_BATTLE ) );

		// stage data
		yield return StartCoroutine( battleBase.loadCoroutine( API_ROOT_STAGE_DATA , chipPlacement ) );
		
		// grayOutClose(true) gives both panels AllHeight and hides them before any navigation
		// opens.
		grayOutClose(true);
	}

	// チュートリアルバトル開始でのシナリオ
	public override IEnumerator tutorialStart()
	{
		// タップ封印
		battleBase.IsHold = true;
		// チップを自動でスワップさせない
		battleBase.IsDontChipMovement = true;

		// ウェーブ回数をあげる
		battleBase.WaveCount += 1;


		// ゲージ部以外をグレーアウトにする
		battleBase.GrayOutControllers[ 0 ].open();

		// The wave-1 handler is active only during this navigation, because waveExchangeWait
		// installs its own handler. Each later wave handler is therefore assigned after the
		// previous wait returns.
		battleBase.NotifyChangeEvent = new BattleManager.NotifyChangeGamePhaseEvent( notifyChangeEventWave1 );
		yield return StartCoroutine( navigationStart( WordDefine.TUTORIAL_BATTLE_WAVE_ONE , this.navigationNotificationByWave1 ) );

		// 次のフェーズに入るまで待つこと
		yield return StartCoroutine( waveExchangeWait() );
		
		// Assigned after the wait because waveExchangeWait replaced the handler.
		battleBase.NotifyChangeEvent = new BattleManager.NotifyChangeGamePhaseEvent( this.notifyChangeEventWave2 );

		// ゲージ以外をマックスまでグレーアウトにする
		battleBase.GrayOutControllers[ 1 ].Height	= battleBase.Support.PuzzleBGHeight + battleBase.Support.PlayerBGHeight - battleBase.Support.PlayerHPBarHeight;
		// Height was just set through the instant setter, so the panel appears already sized, with
		// no tween.
		battleBase.GrayOutControllers[ 1 ].open();

		// 最初のナビゲーション
		yield return StartCoroutine( navigationStart( WordDefine.TUTORIAL_BATTLE_WAVE_TWO , this.navigationNotificationByWave2 ) );


		// 次のフェーズに入るまで待つこと
		yield return StartCoroutine( waveExchangeWait() );

		// Wave three's navigation has no page callback, and NotifyChangeEvent is still the
		// wave-exchange handler, so phase changes now only set isPhaseExchange.
		yield return StartCoroutine( navigationStart( WordDefine.TUTORIAL_BATTLE_WAVE_THREE ) );
		// The chained assignment clears both IsHold and IsStop, which lets the battle run freely.
		battleBase.IsHold =
		battleBase.IsStop = false;

		// set reload meru
		battleBase.setTutorialByChipManager( false );
		battleBase.chipReload();
		 
		// set game time
		ControlTimeManager.Instance.Initialize( 8f );

		// Polls once per frame; the coroutine ends only when the game phase reaches PHASE_WIN.
		do
		{
			yield return null;
		}
		while( battleBase.GamePhase != BattleManager.GAME_PHASE.PHASE_WIN );
	}

	// 次のシーンに進む処理を記載する
	public override void changeNextScene(){}

	// チュートリアルシナリオの終了時の処理
	public override IEnumerator tutorialEnd()
	{
		TutorialManager.tutorialEnd();
		yield break;
	}


	// wave 1 の説明を行っていくナビゲーション
	private void navigationNotificationByWave1( UISimpleMessageBox.CallBackTiming timing , int page )
	{
		int[] height = null;
		int index = 0;

		this.page = page;
		switch( page )
		{
			// 最初の説明
			case 0:
				// One height per panel, matched by loop order, so the loop expects exactly two
				// GrayOutControllers; a third would index past this array.
				height	= new int[ 2 ]{
					battleBase.Support.FieldBGHeight ,
					battleBase.Support.PuzzleBGHeight ,
				};
				foreach( GrayOutController g in battleBase.GrayOutControllers )
				{
					g.open();
					g.resizeHeight( height[ index ] );
					g.play();
					index++;
				}
				// Taps stay blocked until both resize tweens finish.
				battleBase.IsTapPossible = false;
				StartCoroutine( grayOutMovementWait( delegate(){
					battleBase.IsTapPossible = true;
				} ) );
				break;

			case 1:
				// Both heights subtract PlayerHPBarHeight, and the first subtracts 10 more.
				height	= new int[ 2 ]{
					battleBase.Support.FieldBGHeight + battleBase.Support.PlayerBGHeight - battleBase.Support.PlayerHPBarHeight - 10 ,
					battleBase.Support.PuzzleBGHeight - battleBase.Support.PlayerHPBarHeight ,
				};
				foreach( GrayOutController g in battleBase.GrayOutControllers )
				{
					g.resizeHeight( height[ index ] );
					g.play();
					index++;
				}
				battleBase.IsTapPossible = false;
				StartCoroutine( grayOutMovementWait( delegate(){
					// The arrow is shown only after the panels settle.
					battleBase.Arrow.move( battleBase.Support.ArrowHp );
					battleBase.Arrow.active( true );

					battleBase.IsTapPossible = true;
				} ) );
				break;

			case 2:
				battleBase.Arrow.active( false );
				foreach( GrayOutController g in battleBase.GrayOutControllers )
				{
					// The panels are told apart by HeightType: the TOP one grows and any other is
					// hidden.
					if( g.HeightType == GrayOutController.Type.TOP )
					{
						g.resizeHeight( battleBase.Support.FieldBGHeight + battleBase.Support.PlayerBGHeight );
						g.play();
					}
					else
					{
						g.close();
					}
				}
				battleBase.Arrow.move( battleBase.Support.ArrowPuzzle );
				battleBase.Arrow.active( true );
				battleBase.IsTapPossible = false;
				// The navigation slides up 118 over 0.3 seconds while the panels resize.
				StartCoroutine( battleBase.Navigation.move( new Vector3( 0 , 118f ) , 0.3f ) );
				StartCoroutine( grayOutMovementWait( delegate(){
					battleBase.IsTapPossible = true;
				} ) );
				break;

			case 3:
				battleBase.Arrow.active( false );
				break;

			case 4:
				foreach( GrayOutController g in battleBase.GrayOutControllers )
				{
					// Here the BOTTOM panel is the one reopened and resized, and the rest are
					// hidden.
					if( g.HeightType == GrayOutController.Type.BOTTOM )
					{
						g.open();
						g.resizeHeight( battleBase.Support.PuzzleBGHeight + battleBase.Support.PlayerBGHeight - battleBase.Support.PlayerHPBarHeight );
						g.play();
					}
					else
					{
						g.close();
					}
				}
				StartCoroutine( battleBase.Navigation.moveDefaultPosition( 0.3f ) );
				StartCoroutine( grayOutMovementWait( delegate(){
					// Setting NextPhase and releasing IsStop lets the battle move on to the
					// encounter; notifyChangeEventWave1 handles the phases that follow.
					battleBase.NextPhase = BattleManager.GAME_PHASE.PHASE_ENCOUNT;
					battleBase.IsStop = false;
				} ) );
				break;

			case 5:
				break;

			case 6:
				// Hiding without reset keeps each panel's current size and position.
				grayOutClose(false);
				battleBase.Navigation.IsStop = true;
				StartCoroutine( battleBase.navigationClose( true , false ) );
				battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE1_1 );
				// The reload set is created before the exchange is armed; the callback below runs
				// once the player has made the swap.
				battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE1_1 , Vector2.right , true );

				// パズルがスワップするのを待つ
				StartCoroutine( battleBase.waitTargetExchange( delegate(){
					// The instant Height setter is used and then open, so the puzzle area is
					// covered at once while the clock is frozen at 6 seconds.
					battleBase.GrayOutControllers[ 1 ].Height	= battleBase.Support.PuzzleBGHeight;
					battleBase.GrayOutControllers[ 1 ].open();

					ControlTimeManager.Instance.TimerStop();
					ControlTimeManager.Instance.GameTime = 6f;
					battleBase.Navigation.IsStop = false;
					StartCoroutine( battleBase.navigationOpen( false ) );
					battleBase.Arrow.move( battleBase.Support.ArrowTime );
					battleBase.Arrow.active( true );
				} ) );
				break;

			case 7:
				grayOutClose(false);
				// close starts no tween, so unless a resize is still running, grayOutMovementWait
				// calls back inside StartCoroutine and taps come back at once.
				battleBase.IsTapPossible = false;
				StartCoroutine( grayOutMovementWait( delegate(){
					battleBase.IsTapPossible = true;
				} ) );
				break;

			case 8:
				battleBase.Arrow.active( false );
				battleBase.Navigation.IsStop = false;
				StartCoroutine( battleBase.navigationClose( true , false ) );
				grayOutClose(false);
				StartCoroutine( chipMovementByWave1() );
				break;

			case 9:
				break;
		}
	}

	// バトルの状態変化が行われた時にグレーアウトや矢印の状態を操作する関数 wave1
	public void notifyChangeEventWave1( BattleManager.GAME_PHASE phase )
	{
		switch( phase )
		{
			// バトル開始なら
			case BattleManager.GAME_PHASE.PHASE_PLAYER_TURN:
				battleBase.IsTapPossible = true;
				battleBase.IsStop = true;
				break;

			// プレイヤーターン終了なら
			case BattleManager.GAME_PHASE.PHASE_PLAYER_TURN_END:
				// The battle stops at turn end and navigation reopens, so the next page waits for
				// the player.
				battleBase.IsStop = true;
				battleBase.Navigation.IsStop = false;
				StartCoroutine( battleBase.navigationOpen( false ) );
				break;
		}
	}

	// チップを３回スワップさせる
	public IEnumerator chipMovementByWave1()
	{
		// 下にずらす
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE1_2 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE1_2 , -Vector2.up , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		// 右に合成する
		ControlTimeManager.Instance.TimerStop();
		// Each later swap sets the clock lower: 6 from the page-6 callback, then 4 and 2. The
		// final 0 with IsStop cleared ends the turn.
		ControlTimeManager.Instance.GameTime = 4f;
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE1_3 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE1_3 , -Vector2.right , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		// 下にずらして合成
		ControlTimeManager.Instance.TimerStop();
		ControlTimeManager.Instance.GameTime = 2f;
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE1_4 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE1_4 , -Vector2.up , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		ControlTimeManager.Instance.GameTime = 0f;
		battleBase.IsStop = false;
	}

	// バトルの状態変化が行われた時にグレーアウトや矢印の状態を操作する関数 wave2
	public void notifyChangeEventWave2( BattleManager.GAME_PHASE phase )
	{
		switch( phase )
		{
			// バトル開始なら
			case BattleManager.GAME_PHASE.PHASE_PLAYER_TURN:
				battleBase.IsStop = true;
				// The same phase reopens navigation only at set pages: 4 and 7 at turn start, and
				// 3, 9 and 12 at turn end.
				switch( page )
				{
					case 4:
						battleBase.Navigation.IsStop = false;
						StartCoroutine( battleBase.navigationOpen( false ) );
						break;

					case 7:
						battleBase.Navigation.IsStop = false;
						StartCoroutine( battleBase.navigationOpen( false ) );
						break;
				}
				break;

			// プレイヤーターン終了なら
			case BattleManager.GAME_PHASE.PHASE_PLAYER_TURN_END:
				switch( page )
				{
					case 3:
						battleBase.IsStop = true;
						battleBase.Navigation.IsStop = false;
						StartCoroutine( battleBase.navigationOpen( false ) );
						break;

					// Unlike pages 3 and 12, this branch leaves the battle running.
					case 9:
						battleBase.Navigation.IsStop = false;
						StartCoroutine( battleBase.navigationOpen( false ) );
						break;

					case 12:
						battleBase.IsStop = true;
						battleBase.Navigation.IsStop = false;
						StartCoroutine( battleBase.navigationOpen( false ) );
						break;
				}
				break;
		}
	}

	
	// wave 2 の説明を行っていくナビゲーション
	private void navigationNotificationByWave2( UISimpleMessageBox.CallBackTiming timing , int page )
	{
		this.page = page;
		switch( page )
		{
			// wave 2 の最初の説明
			case 0:
				break;

			case 1:
				// The hold is lifted only while the tap guide on enemy unit 1 is shown, and it is
				// restored once the guide stops.
				battleBase.IsHold = false;
				battleBase.Navigation.IsStop = true;
				StartCoroutine( battleBase.navigationClose( true , false ) );
				if( battleBase.getEnemyUnit( 1 ) != null )
				{
					battleBase.tapGuideStart( battleBase.getEnemyUnit( 1 ).CardTextureObject , new Vector3( 0 , 100 ) );
					StartCoroutine( battleBase.tapGuideStopWait( delegate(){
						battleBase.Navigation.IsStop = false;
						StartCoroutine( battleBase.navigationOpen( false ) );
						battleBase.IsHold = true;
					} ) );
				}
				else
				{
					MBEDebug.LogError( "[Tutorial][394] is null enemy instance" );
				}
				break;

			case 2:
				break;

			case 3:
				grayOutClose(false);
				battleBase.Navigation.IsStop = true;
				StartCoroutine( battleBase.navigationClose( true , false ) );
				StartCoroutine( this.chipMovement1ByWave2() );
				break;

			case 4:
				battleBase.Navigation.IsStop = true;
				StartCoroutine( battleBase.navigationClose( true , false ) );
				// Releasing IsStop lets the turn play out with navigation closed.
				battleBase.IsStop = false;
				break;

			case 5:
				break;

			case 6:
				break;

			case 7:
				grayOutClose(false);
				StartCoroutine( battleBase.navigationClose( true , false ) );
				// Unlike page 3, this branch leaves Navigation.IsStop unchanged.
				StartCoroutine( this.chipMovement2ByWave2() );
				break;

			case 8:
				break;

			case 9:
				// 時間を進める
				battleBase.IsStop = false;
				battleBase.Navigation.IsStop = true;
				StartCoroutine( battleBase.navigationClose( true , false ) );
				// Zeroing the clock with IsStop cleared makes the current turn end at once.
				ControlTimeManager.Instance.GameTime = 0f;
				break;

			case 10:
				grayOutClose(false);
				battleBase.Navigation.IsStop = true;
				StartCoroutine( battleBase.navigationClose( true , false ) );
				battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE2_9 );
				battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE2_9 , -Vector2.up , true );

				// パズルがスワップするのを待つ
				StartCoroutine( battleBase.waitTargetExchange( delegate(){
					// Panel 0 is sized instantly and shown, and the timer is paused while the next
					// page reads.
					battleBase.GrayOutControllers[ 0 ].Height	= battleBase.Support.FieldBGHeight + battleBase.Support.PlayerBGHeight - battleBase.Support.PlayerHPBarHeight;
					battleBase.GrayOutControllers[ 0 ].open();

					ControlTimeManager.Instance.Pause();
					battleBase.Navigation.IsStop = false;
					// A duration of 0 moves the navigation instantly.
					StartCoroutine( battleBase.Navigation.move( new Vector3( 0 , 118f ) , 0f ) );
					StartCoroutine( battleBase.navigationOpen( false ) );
				} ) );
				break;

			case 11:
				break;

			case 12:
				grayOutClose(false);
				battleBase.Navigation.IsStop = true;
				battleBase.IsStop = false;
				StartCoroutine( battleBase.navigationClose( true , false ) );
				battleBase.IsDontChipMovement = false;
				// The skill chip point is truncated to int coordinates.
				battleBase.tapGuideStart( (int)TutorialDefine.SkillChipPoint.x , (int)TutorialDefine.SkillChipPoint.y , Vector3.zero );
				break;

			case 13:
				break;
		}
	}

	// チップを４回スワップさせる
	public IEnumerator chipMovement1ByWave2()
	{
		// 下にずらす
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE2_1 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE2_1 , -Vector2.up , true );
		// The first swap uses whatever time remains. The later ones reset the clock to 6, 4 and 2
		// seconds, and 0 ends the turn.
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		// 右に合成する
		ControlTimeManager.Instance.TimerStop();
		ControlTimeManager.Instance.GameTime = 6f;
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE2_2 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE2_2 , Vector2.right , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		ControlTimeManager.Instance.TimerStop();
		ControlTimeManager.Instance.GameTime = 4f;
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE2_3 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE2_3 , -Vector2.right , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		ControlTimeManager.Instance.TimerStop();
		ControlTimeManager.Instance.GameTime = 2f;
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE2_4 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE2_4 , Vector2.right , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		ControlTimeManager.Instance.GameTime = 0f;
		battleBase.IsStop = false;
	}

	// チップを４回スワップさせる
	public IEnumerator chipMovement2ByWave2()
	{
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE2_5 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE2_5 , Vector2.right , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		ControlTimeManager.Instance.TimerStop();
		ControlTimeManager.Instance.GameTime = 6f;
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE2_6 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE2_6 , Vector2.up , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		// 下にずらして合成
		ControlTimeManager.Instance.TimerStop();
		ControlTimeManager.Instance.GameTime = 4f;
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE2_7 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE2_7 , -Vector2.up , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		ControlTimeManager.Instance.TimerStop();
		ControlTimeManager.Instance.GameTime = 2f;
		battleBase.createReloadChip( this.RELOAD_CHIP_DATA_WAVE2_8 );
		battleBase.setChipTargetExchange( this.CHIP_PLAYER_TARGET_WAVE2_8 , Vector2.up , true );
		yield return StartCoroutine( battleBase.waitTargetExchange( null ) );

		ControlTimeManager.Instance.TimerStop();
		// Unlike the other scripted runs, this one leaves 1 second, stops the battle and waits
		// until navigation has reopened.
		ControlTimeManager.Instance.GameTime = 1f;
		battleBase.IsStop = true;
		yield return StartCoroutine( battleBase.navigationOpen( false ) );
	}



	// バトルの状態変化が行われた時にグレーアウトや矢印の状態を操作する関数 wave3
	public void notifyChangeEventWave3( BattleManager.GAME_PHASE phase )
	{
		switch( phase )
		{
			// バトル開始なら
			case BattleManager.GAME_PHASE.PHASE_PLAYER_TURN:
				break;

			// プレイヤーターン終了なら
			case BattleManager.GAME_PHASE.PHASE_PLAYER_TURN_END:
				break;
		}
	}

	// バトルの状態変化が行われた時にグレーアウトや矢印の状態を操作する関数
	public void notifyChangeEventWaveExchange( BattleManager.GAME_PHASE phase )
	{
		switch( phase )
		{
			// バトル開始なら
			case BattleManager.GAME_PHASE.PHASE_PLAYER_TURN:
				isPhaseExchange = true;
				break;
		}
	}

	// 次のwaveに変わるまで待機する処理
	private IEnumerator waveExchangeWait()
	{
		// Installing this handler also cuts off the previous wave's handler.
		battleBase.NotifyChangeEvent = new BattleManager.NotifyChangeGamePhaseEvent( notifyChangeEventWaveExchange );
		battleBase.IsStop = false;
		// The flag is cleared after the handler is in place and before polling; it turns true at
		// the next PHASE_PLAYER_TURN.
		isPhaseExchange = false;
		while( !isPhaseExchange )
		{
			yield return null;
		}
	}

	// チュートリアル開始ナビゲーションを行う。引数は次の開始予定のメッセージ
	public IEnumerator navigationStart( string[] texts , System.Action< UISimpleMessageBox.CallBackTiming , int > callBack = null )
	{
		// Opens, writes every text (callBack receives each page), closes, then resets and hides
		// the panels, so each pass ends with no gray-out shown.
		yield return StartCoroutine( battleBase.navigationOpen( true ) );
		yield return StartCoroutine( battleBase.Navigation.writer( texts , callBack ) );
		yield return StartCoroutine( battleBase.navigationClose( false , true ) );
		grayOutClose(true);
	}
	
	// グレーアウトのリサイズが終わったことを確認するコルーチン
	private IEnumerator grayOutMovementWait( System.Action callBack )
	{
		bool isPlay = true;
		// When a scan finds a panel still playing, it waits one frame and rescans from the start.
		// The loop exits only after a full pass finds none playing.
		while( isPlay )
		{
			isPlay = false;
			foreach( GrayOutController g in battleBase.GrayOutControllers )
			{
				if( g.IsPlay )
				{
					isPlay = true;
					yield return null;
					break;
				}
			}
		}
		// If nothing is playing on the first pass, the callback runs immediately, inside the
		// StartCoroutine call.
		if( callBack != null ){ callBack(); }
	}

	// グレーアウトを非表示にする
	private void grayOutClose( bool isReset = true )
	{
		foreach( GrayOutController g in battleBase.GrayOutControllers )
		{
			if( isReset )
			{
				// The reset goes through the instant Height setter, which also shifts each panel
				// by its HeightType before it is hidden.
				g.Height	= battleBase.Support.AllHeight;
			}
			g.close();
		}
	}
}
