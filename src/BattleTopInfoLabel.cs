/*
 * Displays the battle turn, drop and money counts as integer text on three labels, reading and
 * writing them by parsing and formatting that text. The money coroutine counts the shown value up
 * over frames while IsMoneyAddAnimation reports true, so callers can poll that flag to wait for
 * it.
 */
using UnityEngine;
using System.Collections;

//ターン表示、ドロップ数表示、金額表示を行うウィジェット
public class BattleTopInfoLabel : MonoBehaviour
{
    [SerializeField]
    private UILabel turnValue;
    [SerializeField]
    private UILabel dropValue;
    [SerializeField]
    private UILabel moneyValue;

    private bool isAnimation;

    public bool IsMoneyAddAnimation {
        get { return this.isAnimation; }
    }
    public int Money
    {
        // Returns 0 when the label is unassigned; otherwise its text must hold a valid integer.
        get { return moneyValue == null ? 0 : int.Parse(moneyValue.text); }
        set { moneyValue.text = value.ToString(); }
    }

	public int Drop
	{
        get { return dropValue == null ? 0 : int.Parse(dropValue.text); }
		set { dropValue.text = value.ToString(); }
	}

    public int Turn
    {
        get { return turnValue == null ? 0 : int.Parse(turnValue.text); }
        set { turnValue.text = value.ToString(); }
    }

    public void addTurnCount(int num)
    {
        if (turnValue == null)
        {
            return;
        }

        turnValue.text = ( int.Parse( turnValue.text ) + num ).ToString();
    }

    public void addDropCount(int num)
    {
        if (dropValue == null)
        {
            return;
        }

		dropValue.text = ( int.Parse( dropValue.text ) + num ).ToString();
    }

    /// <summary>
    /// 表示金額の増減アニメーションを行うコルーチンです。
    /// </summary>
    public IEnumerator addMoneyAndAnimation(int addMoney)
    {
        var currentMoney = this.Money;
        var targetValue = this.Money + addMoney;

        this.isAnimation = true;

        while (true)
        {
            // The step is addMoney per second scaled by frame time: with addMoney 300 and a 0.016
            // s frame, 4.8 rounds up to 5 per frame, about one second in all; with addMoney 10 the
            // 0.16 step is raised to 1.
            var tmp = (addMoney * Time.deltaTime);
            if (0 < tmp && tmp < 1) tmp = 1;
            currentMoney += Mathf.CeilToInt(tmp);
            // For zero or negative addMoney this check passes on the first frame, so the label
            // jumps straight to the target.
            if (currentMoney >= targetValue)
            {
                this.Money = targetValue;
                break;
            }
                        
            this.Money = currentMoney;
            yield return null;
        }
        this.isAnimation = false;
    }
}
