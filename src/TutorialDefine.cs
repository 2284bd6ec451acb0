using UnityEngine;

/// <summary>
/// チュートリアルで使用する定数を一元管理するクラス.
/// </summary>
public class TutorialDefine {	
	/// <summary>
	/// Each value's position is its index into ChangeSceneNames, so the 13 values and the 13 names
	/// must stay in the same order.
	/// </summary>
	public enum TUTORIAL_TYPE{
		POLICY,                     // 第一話：ポリシー
		WORLD_VIEW,                 // 第二話：世界観
		TUTORIAL_STORY_1,           // 第三話：チュートリアルストーリー1
		NAME_INPUT,                 // 第四話：ネーム入力
		TUTORIAL_STORY_2,           // 第五話：チュートリアルストーリー2
		FIRST_BATTLE,               // 第六話：戦闘
		FIRST_RESULT,               // 第七話：リザルト
		FIRST_HOME,                 // 第八話：ホーム画面
		PRELOAD,                    // 第九話：プリロード
		SECOND_HOME,                // 第十話：ホーム画面
		GACHA,                      // 第十一話：ガチャ
		THIRD_HOME,                 // 第十二話：ホーム画面
		END,                        // 第十三話：完了
	};
	
	/// <summary>
	/// Each value indexes both BattleRunnableNames and ResultRunnableNames, so a new value needs an
	/// entry in both arrays.
	/// </summary>
	public enum RUNNABLE_TYPE{
		FIRST_BATTLE,   // 第六話専用
		SECOND_BATTLE,  // 第十一話専用
	};
	
	public enum RESULT_TYPE{
		STAR,               // 第七話：星評価
		QUEST_RESULT,       // 第七話：クエスト獲得贈呈
		CHARACTER_LEVEL_UP, // 第七話：主人公レベルアップ
		RANK,               // 第七話：ランクアップ
		REWORD,             // 第七話：クエストクリア報酬プレゼント箱獲得
	};
	
	public const int INCOMPLETE	= 0;
	public const int COMPLETE	= 1;
	
	// 各チュートリアルへのシーン遷移名
	private static readonly string[] ChangeSceneNames = {
		"Policy", // 第一話
		"WorldView", // 第二話
		"TutorialStory", // 第三話
		"NameInput", // 第四話
		"TutorialStory", // 第五話
		"Stage", // 第六話
		"Result", // 第七話
		"home", // 第八話
		"PreLoad", // 第九話
		"home", // 第十話
		"GachaShop", // 第十一話
		"home", // 第十二話
		"LoginBonus" // 第十三話
	};
	
	// Runnable名(第六話、第十一話)
	private static readonly string[] BattleRunnableNames = {
		"TutorialFirstBattleRunnable",
		"TutorialSecondBattleRunnable"
	};
	
	// リザルトRunnable名
	private static readonly string[] ResultRunnableNames = {
		"TutorialFirstResultRunnable",
		"TutorialSecondResultRunnable"
	};
	
	///
	/// チュートリアル スキルチップ名前テキストの座標を取得
	///
	public static readonly Vector2 SkillChipPoint = new Vector2(3.0f, 1.0f);
	
	///
	/// チュートリアル(シーン)名前を取得
	///
	public static string getChangeSceneName(TUTORIAL_TYPE type)
	{
		// The enum position is the array index. For example, END (12) gives "LoginBonus". A value
		// past the array end throws IndexOutOfRangeException.
		return ChangeSceneNames[(int)type];
	}
	
	///
	/// チュートリアル(リザルト)ランナブル名前を取得
	///
	public static string getResultRunnableName(RUNNABLE_TYPE type)
	{
		return ResultRunnableNames[(int)type];
	}
		
	///
	/// チュートリアル(バトル)ランナブル名前を取得
	///
	public static string getBattleRunnableName(RUNNABLE_TYPE type)
	{
		return BattleRunnableNames[(int)type];
	}
	
	/// <summary>
	/// ChipのMoveデータ.
	/// </summary>
	public class ChipMoveData
	{
		public Vector2 target;
		public Vector2 direction;
		
		public ChipMoveData(Vector2 target, Vector2 direction)
		{
			this.target = target;
			this.direction = direction;
		}
	}
};
