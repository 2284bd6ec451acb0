using UnityEngine;
using System;

/// <summary>
/// One row of the auto mission list. A row without a mission is the bulk button row at the end.
/// Its buttons call the scene with this row.
/// </summary>
public class AutoMissionItem : MonoBehaviour
{
	[SerializeField] private UILabel explanationLabel;
	[SerializeField] private UILabel timeLabel;
	[SerializeField] private GameObject selectButton;
	[SerializeField] private GameObject startButton;
	[SerializeField] private GameObject skipButton;
	[SerializeField] private GameObject resultButton;
	[SerializeField] private GameObject allStartButton;
	[SerializeField] private GameObject allSkipButton;
	[SerializeField] private GameObject allResultButton;

	private AutoMissionScene scene;
	private AutoMissionData mission;
	private long completeTime;
	private AppDefine.MissionState shownState;

	public AutoMissionData Mission
	{
		get { return mission; }
		set
		{
			mission = value;
			updateCompleteTime();
		}
	}

	/// <summary>
	/// Unix time at which the running mission returns.
	/// </summary>
	public long CompleteTime { get { return completeTime; } }

	/// <summary>
	/// Status 1 is set by the client; 2 runs until CompleteTime, 3 has returned.
	/// </summary>
	public AppDefine.MissionState State
	{
		get
		{
			if (mission == null)
			{
				return AppDefine.MissionState.EMPTY;
			}
			switch (mission.Status)
			{
			case 1:
				return AppDefine.MissionState.SETTING;
			case AutoMissionSubState.NOT_STARTED:
				return completeTime > UnixTime.getUnixTime(DateTime.Now) ? AppDefine.MissionState.START : AppDefine.MissionState.FINISH;
			case AutoMissionSubState.COMPLETED:
				return AppDefine.MissionState.FINISH;
			default:
				return AppDefine.MissionState.EMPTY;
			}
		}
	}

	public void initialize(AutoMissionData data, AutoMissionScene scene)
	{
		this.scene = scene;
		Mission = data;
		if (data == null)
		{
			buttonChangeModel();
		}
		else
		{
			changeModel();
		}
	}

	// A running mission's row turns to its result when its time is up.
	void Update()
	{
		if (shownState == AppDefine.MissionState.START && State == AppDefine.MissionState.FINISH)
		{
			changeModel();
		}
	}

	private void updateCompleteTime()
	{
		completeTime = mission != null ? UnixTime.getUnixTime(DateTime.Now) + mission.FinishDistance : 0;
	}

	/// <summary>
	/// Shows the buttons of the row's state.
	/// </summary>
	public void changeModel()
	{
		AppDefine.MissionState state = shownState = State;
		allStartButton.SetActive(false);
		allSkipButton.SetActive(false);
		allResultButton.SetActive(false);
		explanationLabel.text = state == AppDefine.MissionState.FINISH ? mission.ExplanationReslut : (state == AppDefine.MissionState.START ? mission.ExplanationStart : mission.Explanation);
		timeLabel.text = state == AppDefine.MissionState.START ? mission.FinishTime : TimeSpan.FromSeconds(mission.ErrandTime).ToString();
		selectButton.SetActive(state == AppDefine.MissionState.EMPTY || state == AppDefine.MissionState.SETTING);
		startButton.SetActive(state == AppDefine.MissionState.SETTING);
		skipButton.SetActive(state == AppDefine.MissionState.START);
		resultButton.SetActive(state == AppDefine.MissionState.FINISH);
		scene.notifyModelChanged();
	}

	/// <summary>
	/// The bulk row offers the action of the whole list's state.
	/// </summary>
	public void buttonChangeModel()
	{
		AppDefine.MissionState state = scene.getAllMissionState();
		explanationLabel.text = string.Empty;
		timeLabel.text = string.Empty;
		selectButton.SetActive(false);
		startButton.SetActive(false);
		skipButton.SetActive(false);
		resultButton.SetActive(false);
		allStartButton.SetActive(scene.isAllStart());
		allSkipButton.SetActive(state == AppDefine.MissionState.START);
		allResultButton.SetActive(state == AppDefine.MissionState.FINISH);
	}

	public void pushSelect()
	{
		scene.pushCharacterSelect(this);
	}

	public void pushStart()
	{
		scene.pushStart(this);
	}

	public void pushSkip()
	{
		scene.pushSkip(this);
	}

	public void pushResult()
	{
		scene.pushReslut(this);
	}

	public void pushAllStart()
	{
		scene.pushAllStart();
	}

	public void pushAllSkip()
	{
		scene.pushAllSkip();
	}

	public void pushAllResult()
	{
		scene.pushAllResult();
	}
}
