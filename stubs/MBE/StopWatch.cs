// Stand-in for the maker's StopWatch (the maker's library is not in the repository): seconds of engine time
// since Start.
using UnityEngine;

public class StopWatch
{
	private float startTime;

	private bool isStarted;

	public void Start()
	{
		this.startTime = Time.time;
		this.isStarted = true;
	}

	/// <summary>
	/// 0 before the first Start.
	/// </summary>
	public float ElapsedTime
	{
		get { return this.isStarted ? (Time.time - this.startTime) : 0f; }
	}
}
