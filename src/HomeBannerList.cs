/*
 * Drives a cycling banner carousel on a PageManager. OnFinishedDownload must run before
 * Initialize. It copies the downloaded banners, leaving out community ones when the cached app
 * info has isExam set, and sorts them by priority. Initialize builds BANNER_MAX_LENGTH slots, each
 * filled by dataSetter with the banner at slot modulo list size, and scrolls to a start slot. A
 * repeating invoke advances every three seconds. Touch handlers added to each banner pause it
 * while pressed and turn horizontal swipes into steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// @brief バナーリストクラス
/// </summary>
public class HomeBannerList : MonoBehaviour
{
	/// <summary>
	/// Records the first touch position on press. On release it resumes autoplay, snaps to a slot,
	/// then compares positions to classify a swipe.
	/// </summary>
	public class InnerTouchHandler : MonoBehaviour
	{
		public HomeBannerList owner;
		private Vector2 p;
		
		void OnPress(bool isPress)
		{
			if(isPress)
			{
				if(Input.touchCount > 0)
				{
					p = Input.touches[0].position;
				}
				else
				{
					// Zero stands for no touch, and dragEvent skips the swipe check for it.
					p =  new Vector2(0f,0f);
				}

				owner.StopAnimation();

				return;
			}
			
			owner.StartAnimation();
			owner.alignItem();
			
			dragEvent();
		}
		
		private void dragEvent()
		{
			if(Input.touchCount <= 0 || p == Vector2.zero)
			{
				return;
			}
			
			const float MIN_SWIPE_DISTANCE = 50.0f;

			Vector2 touchPos = p - Input.touches[0].position;

			// The offset is start minus end. Moving left by 50 to 400 pixels advances, and moving
			// right by 20 to 250 goes back. Example: a press at x 500 and a release at x 380 give
			// 120, which calls nextItem.
			if(touchPos.x > MIN_SWIPE_DISTANCE && touchPos.x < 400f )
			{
				owner.nextItem();
			}
			else if(touchPos.x < -20 && touchPos.x > -250 )
			{
				owner.prevItem();
			}
		}
	}

	public HomeScene.HomeInformationCallBackFunction homeinfocallback;

	[SerializeField]
	GameObject bannerPrefab;

	[SerializeField]
	PageManager pageManager;

	bool isTutorial;

	List<BannerInfo> bannerList;

	const int START_OFFSET = 3;
	const int BANNER_MAX_LENGTH = 900;
	const float PAGE_ITEM_COUNT = 2f;

	void dataSetter(GameObject obj, int pos)
	{
		HomeBanner banner = obj.GetComponent<HomeBanner>();

		InnerTouchHandler handler = obj.GetComponent<InnerTouchHandler>();
		if (handler == null) handler = obj.AddComponent<InnerTouchHandler>();
		handler.owner = this;
		
		// The modulo wraps the 900 slots over the banner list; slot 7 with 3 banners shows banner
		// 1. With no banners, slots keep their prefab content.
		if(bannerList.Count > 0)
		{
			banner.homeinfocallback = homeinfocallback;
			StartCoroutine(banner.setData(bannerList[pos % bannerList.Count], isTutorial));
		}
	}

	public void OnFinishedDownload(HomeData DLdata)
	{
		if(DLdata.bannerList != null)
		{
			if(GameDataCache.AppInfo != null && GameDataCache.AppInfo.isExam)
			{
				bannerList = new List<BannerInfo>();
				foreach(BannerInfo info in DLdata.bannerList)
				{
					if(info.type != AppDefine.HOME_BANNER_TYPE.COMMUNITY)
					{
						bannerList.Add(info);
					}
				}
			}
			else
			{
				bannerList = new List<BannerInfo>(DLdata.bannerList);
			}

			// Lower priority values come first.
			bannerList.Sort( (x, y) => x.priority - y.priority );
		}
		else
		{
			MBEDebug.LogError("no banner list found.");
		}
	}

	public IEnumerator Initialize(bool isTutorial)
	{
		this.isTutorial = isTutorial;
		pageManager.DataSetter = dataSetter;
		
		yield return StartCoroutine(pageManager.Initialize(BANNER_MAX_LENGTH, bannerPrefab));
		
		pageManager.reposition();
		
		if(bannerList.Count > 0)
		{
			// START_OFFSET is rounded down to a multiple of the banner count. With 2 banners this
			// gives 3 - 1 = 2, with 3 it gives 3, and with 5 it gives 3 - 3 = 0.
			int start_pos = START_OFFSET - START_OFFSET % bannerList.Count;

			// This jumps instantly to the slot before the start and then animates onto it.
			// Stopping before starting keeps a single repeating invoke, since OnEnable may already
			// have started one.
			pageManager.setPageImmediate((start_pos - 1) / PAGE_ITEM_COUNT);
			pageManager.setPage(start_pos / PAGE_ITEM_COUNT);
			StopAnimation();
			StartAnimation();
		}
	}
	
	void OnEnable()
	{
		StartAnimation();
	}
	
	void OnDisable()
	{
		StopAnimation();
	}
	
	void OnDestroy()
	{
		StopAnimation();
	}

	public void StartAnimation()
	{
		// Each call schedules another repeat, so StopAnimation must come before any second call.
		InvokeRepeating("nextItem", 3f, 3f);
	}

	public void StopAnimation()
	{
		CancelInvoke("nextItem");
	}
	
	public void alignItem()
	{
		// Each page holds two slots, so page * 2 + 1, truncated, gives a slot index, and dividing
		// by 2 snaps back to it. Example: page 3.3 gives slot 7, which gives page 3.5.
		int current_pos = (int) (pageManager.getCurrentPos() * PAGE_ITEM_COUNT + 1);
		pageManager.setPage( current_pos / PAGE_ITEM_COUNT );
	}

	public void nextItem()
	{
		// This is the same conversion plus one slot. Reaching slot 899 wraps to slot 1, so the
		// carousel does not run off the end.
		int current_pos = (int) (pageManager.getCurrentPos() * PAGE_ITEM_COUNT + 1 + 1);
		
		if(current_pos >= BANNER_MAX_LENGTH-1)
		{
			current_pos = 1;
		}

		pageManager.setPage( current_pos / PAGE_ITEM_COUNT );
	}
	
	public void prevItem()
	{
		// The plus one and minus one cancel, leaving the truncated slot index. There is no wrap at
		// the low end.
		int current_pos = (int) (pageManager.getCurrentPos() * PAGE_ITEM_COUNT + 1 - 1);
		pageManager.setPage( current_pos / PAGE_ITEM_COUNT );
	}
}
