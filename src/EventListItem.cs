/*
 * Displays one event quest in a list. setData stores the QuestParams and the click callback, shows
 * the locked panel or the campaign panel depending on ticketLockCount, loads the banner and, for
 * unlocked entries, writes the remaining time. unlock plays the tweener found in Awake, switches
 * to the campaign panel and refreshes the time. OnClick passes this item to the stored callback.
 */
using UnityEngine;

public class EventListItem : MonoBehaviour
{
    [SerializeField]
    UILabel limitText;

    [SerializeField]
    TextureLoader tLoader;

    [SerializeField]
    TextureLoader tLoaderBanner;

    [SerializeField]
    GameObject campaignInfo;

    [SerializeField]
    GameObject lockedInfo;

    System.Action<EventListItem> onClickCallback;
    
    [HideInInspector]
    public MultiTweenerController newTweener = null;

    [HideInInspector]
    public QuestParams memQuestParams = null;

    public void setData(QuestParams data, System.Action<EventListItem> onClickCallback){
        this.onClickCallback = onClickCallback;
        memQuestParams = data;

        lockedInfo.SetActive(data.ticketLockCount > 0);
        // The campaign panel is always the opposite of the lock panel.
        campaignInfo.SetActive(!lockedInfo.activeSelf);

        string path = "Home/Banner/" + data.quest_resource;
        StartCoroutine(tLoaderBanner.Load(path,true));

        if (campaignInfo.activeSelf) {
            setLimitTime(memQuestParams);
        }
    }

    public void unlock(){
        newTweener.ResetToBeginning();
        newTweener.Play(true);

        lockedInfo.SetActive(false);
        campaignInfo.SetActive(true);

        if (campaignInfo.activeSelf) {
            setLimitTime(memQuestParams);
        }
    }

    /// <summary>
    /// イベント終了までの時間
    /// </summary>
    private void setLimitTime(QuestParams questParams)
    {
        // The label is cleared first, so locked, expired or limitless quests show no text.
        limitText.text = "";
        long _limit = 0;
        if(questParams.limit > 0)
        {
            // limit is compared with the current Unix time, giving the remaining seconds; a limit
            // of 0 or less leaves _limit at 0.
            _limit = questParams.limit - UnixTime.getUnixTime(System.DateTime.Now);
        }

        if (questParams.campaign_limit > 0 && questParams.status != 1 && questParams.ticketLockCount <= 0 && questParams.campaign_resource != string.Empty) {
            tLoader.gameObject.SetActive(true);

            string path = "Campaign/Quest/" + questParams.campaign_resource;
            StartCoroutine(tLoader.Load(path,true));
        }

        
        // Only the largest non-zero unit is shown. For example, 90061 seconds gives days 1 and
        // "残り1日", and 5400 seconds gives days 0, hours 1 and "残り1時間".
        if (questParams.ticketLockCount <= 0 && _limit > 0) {
            //残り時間
            //-----------------------------------------------
            int days = (int)(_limit / 86400L);
            // hours is a total, not a remainder of days, but it is only read when days is 0.
            int hours = (int)(_limit / 3600L);
            int mins = (int)((_limit % 3600L) / 60L);
            int sec = (int)(_limit % 60L);

            if (days >= 1) {
                limitText.text = "残り" + (days) + "日";
            } else {
                if (hours >= 1) {
                    limitText.text = "残り" + (hours) + "時間";
                } else {
                    if (mins >= 1) {
                        limitText.text = "残り" + (mins) + "分";
                    } else {
                        if (sec >= 1) {
                            limitText.text = "残り" + (sec) + "秒";
                        }
                    }
                }
            }   //-----------------------------------------------
        }
    }

    void OnClick()        
    {
        onClickCallback(this);
    }

	void Awake () {
        newTweener = GetComponent<MultiTweenerController>();
	}
}
