using UnityEngine;

//< 数値反映と背景の表示位置の調整をしてくれるスクリプト

public class NumAndAdjustBG : MonoBehaviour {

    //数値
    public UILabel label;
    /// <summary>
    /// No cap until SetLimit is called. With limit 99, 150 shows "99"; values at or under the
    /// limit, negatives included, show unchanged.
    /// </summary>
    private int limit = int.MaxValue;

    //数値反映と背景の表示位置の調整
    public void SetNumber( int num ){
        if( this.limit < num ){ 
            num = this.limit;
        }
        label.text = num.ToString();
	}
    
    //表示上限
    public void SetLimit( int limit ){
        this.limit = limit;
    }
    
    // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        
    }
}
