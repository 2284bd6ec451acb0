/*
 * Fills a popup that asks whether to spend lock items to open a ticket quest. The required item
 * and count come from p, and the time limit and owned count come from QuestManager's current
 * questData.
 */
using UnityEngine;

public class TicketUseWindow : MonoBehaviour {

    [SerializeField]
    private PopupSimple pop;

    [SerializeField]
    private UILabel windowText;
    

    public void Open()
    {
        pop.Open(string.Empty, string.Empty, null, null);
    }
    public void Close()
    {
        pop.Close();
    }

	public void pushCloseButton(){
	    pop.Close();
	}
	private void Awake(){
	    windowText.text = string.Empty;
	}
    public void Initialize(QuestParams p) {
	    int usedNum = GameDataCache.getItemCount(QuestManager.Instance.questData);
	    QuestParams qp = GameDataCache.getQuestParams(QuestManager.Instance.questData.questId);
	    // mLimitMinutes is turned into seconds, and only the largest nonzero unit is shown.
	    // Example: 90 minutes is 5400 seconds, so days are 0 and hours are 1, and the text shows 1
	    // with the hour suffix; the extra 30 minutes are dropped. A limit of 0 leaves the time
	    // empty.
	    int minit = qp.mLimitMinutes * 60;
	    string numString = string.Empty;
	    int dayLimit = minit / (24 * 60 * 60);
	    int hourLimit = minit / (60 * 60);
	    int minitLimit = (minit % (60 * 60)) / 60;
	    int secondLimit = minit % 60;
	    
	    if(dayLimit > 0){
	        numString = dayLimit + "日";
	    }
	    else if(hourLimit > 0){
	            numString = hourLimit + "時間";
	    }
	    else if(minitLimit > 0){
	        numString = minitLimit + "分";
	    }
	    else if(secondLimit > 0){
	        numString = secondLimit + "秒";
	    }
	    windowText.text = "この先へ進むには、\n" + p.ticketLockItem + "×" + p.ticketLockCount + "が必要です。\n" + p.ticketLockItem + "を使用しますか？\n制限時間は" + numString + "です。\n\n" + p.ticketLockItem + "所持数：" + usedNum + "個";
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
