using System;

[System.Serializable]
public class QuestStageParams{
	/// <summary>
	/// Strings start as empty rather than null, but the reward arrays hrl, mrl and rrl are not set
	/// here and stay null.
	/// </summary>
	public QuestStageParams(){
		n = string.Empty;
		txt = string.Empty;
		sn = 0;
		s = 0;
		qid = 0;
		sid = 0;
		us = 0;
		res = string.Empty;
		mtun = 0;
		htun = 0;
		wc = 0;
		bres = string.Empty;
		sstr = String.Empty;
		estr = String.Empty;
		t = 0;
		c = 0;
		// Retry starts at -1. A new record has status 0, so the first update replaces it outright
		// and the -1 never enters the minimum below.
		r = -1;
		tct = 0;
		tcv = 0;
		smt = String.Empty;
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public uint questId
	{
		get
		{
			return qid;
		}
		set
		{
			qid = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public uint stageId
	{
		get
		{
			return sid;
		}
		set
		{
			sid = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int sortNo
	{
		get
		{
			return sn;
		}
		set
		{
			sn = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public string name
	{
		get
		{
			return n;
		}
		set
		{
			n = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public string explanation
	{
		get
		{
			return txt;
		}
		set
		{
			txt = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int status
	{
		get
		{
			return s;
		}
		set
		{
			s = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int useStamina
	{
		get
		{
			return us;
		}
		set
		{
			us = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public string resource
	{
		get
		{
			return res;
		}
		set
		{
			res = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int middleturn
	{
		get
		{
			return mtun;
		}
		set
		{
			mtun = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int hardturn
	{
		get
		{
			return htun;
		}
		set
		{
			htun = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int waveCount
	{
		get
		{
			return wc;
		}
		set
		{
			wc = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public string bossResource
	{
		get
		{
			return bres;
		}
		set
		{
			bres = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public string startStory
	{
		get{ return sstr; }
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public string endStory
	{
		get{ return estr; }
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int Retry
	{
		get{ return r; }
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int Combo
	{
		get{ return c; }
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int Turn
	{
		get{ return t; }
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public int TiedConditionsType
	{
		get{ return tct; }
	}
	

	/// <summary>
	/// アクセサ.
	/// </summary>
	public ulong TiedConditionsValue
	{
		get{ return tcv; }
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public string StageMessageText
	{
		get{ return smt; }
	}
	

	/// <summary>
	/// クエストクリア回数をセット.
	/// </summary>
	public void update( int status, StarConditions other )
	{
		// A null record is only logged. The method then returns, so status is left unchanged along
		// with the star values.
		if( other == null )
		{
			MBEDebug.LogError( "--------- StarConditions Null status = " + status );
			return;
		}
		
		//未クリアは今回のスタデータをセット
		if( s <= 2)
		{
			r = other.retry;
			c = other.combo;
			t = other.turn;
			s = status;
			return;
		}
	
		// Once cleared, status takes the passed value as it is, even when it is lower. Each star
		// value keeps the better of old and new.
		s = status;
		// Example: stored r=3, c=10, t=5 merged with retry 1, combo 8 and turn 7 gives r=1, c=10,
		// t=5.
		r = r > other.retry ? other.retry : r;	//リトライ回数は低い方
		c = c < other.combo ? other.combo : c;	//コンボ数は高い方
		t = t > other.turn ? other.turn : t;	//残りターンは低い方
	}

	///<summary>
	/// クエストID
	///</summary>
    public uint    qid;
	///<summary>
	/// ステージID.
	///</summary>
    public uint sid;
	///<summary>
	/// ステージ名.
	///</summary>
	public string n;
	///<summary>
	/// 説明.
	///</summary>
	public string txt;
	///<summary>
	/// ステータス.
	///0 非公開
	///1 未クリア(開始だけしていない)
	///3 クリア済み(クリアしているが条件未達成)
	///4 クリア済み(クリア条件達成)
	///</summary>
	public int s;
	///<summary>
	/// ミドル条件ターン数
	///</summary>
	public int mtun; //Middle;
	///<summary>
	/// ハード条件ターン数
	///</summary>
	public int htun; //Hard;
	///<summary>
	/// 使用スタミナ
	///</summary>
	public int us;
	///<summary>
	/// 背景リソース.
	///</summary>
	public string res;
	///<summary>
	/// ウェーブ数
	///</summary>
	public int wc;
	///<summary>
	/// ボスリソース.
	///</summary>
	public string bres;
	///<summary>
	/// 開始ストーリーあり.
	///</summary>
	public string sstr;
	///<summary>
	/// 終了ストーリーあり.
	///</summary>
	public string estr;
	///<summary>
	/// 報酬リスト.
	///</summary>
	public RewardData[] hrl;
	///<summary>
	/// 報酬リスト.
	///</summary>
	public RewardData[] mrl;
	///<summary>
	/// 報酬リスト.
	///</summary>
	public RewardData[] rrl;
	///<summary>
	/// ソート番号.
	///</summary>
	public int sn; //ソート番号
	///<summary>
	///スターカンジョウ.
	///</summary>
	public int r; //リトライ回数
	///<summary>
	///スターカンジョウ.
	///</summary>
	public int c; //コンボ数
	///<summary>
	///スターカンジョウ.
	///</summary>
	public int t; //残りターン
	///<summary>
	/// 紐付け条件タイプ.
	///</summary>
	public int tct; 
	///<summary>
	/// 紐付け条件値.
	///</summary>
	public ulong tcv;
	///<summary>
	///ステージメッセージ.
	///</summary>
	public string smt;
}

//報酬情報.
[System.Serializable]
public class RewardData
{
	///<summary>
	/// スプライト名
	///</summary>
    public string r;
	///<summary>
	/// カテゴリ
	//	ex)	friend:		 フレンド
	//		item:		 アイテム
	//		chara:		 キャラ
	//		character:	 キャラ
	//		in:			 イベント報酬
	//		rr:			 レア報酬
	//		cr:			 コンプ報酬
	//		fr:			 フレンド数報酬
	//		lr:			 レイド報酬
	///</summary>
	public string c;
	
	/// <summary>
	/// アクセサ.
	/// </summary>
	public string SpriteName
	{
		get
		{
			return r;
		}

		set
		{
			r = value;
		}
	}

	/// <summary>
	/// アクセサ.
	/// </summary>
	public string Category
	{
		get
		{
			return c;
		}

		set
		{
			c = value;
		}
	}
}
