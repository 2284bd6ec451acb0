// Stand-in for NGUI's EventDelegate (NGUI is not in the repository): a call kept in a list, made from a
// callback or from a target and a method name (found by reflection, any access level).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps calls in lists as NGUI does, but this stub binds only methods that take no parameters,
/// while NGUI's EventDelegate can also pass parameters to the method it calls.
/// </summary>
[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	public bool oneShot;

	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public void Set(Callback call)
	{
		mCachedCallback = call;
		mTarget = call == null ? null : call.Target as MonoBehaviour;
		mMethodName = call == null ? null : call.Method.Name;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCachedCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	public bool Execute()
	{
		if (mCachedCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			for (Type t = mTarget.GetType(); t != null && mCachedCallback == null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m);
			}
		}
		if (mCachedCallback == null) return false;
		// A callback made from a component that has been destroyed is not run.
		if (mCachedCallback.Target is UnityEngine.Object && (UnityEngine.Object)mCachedCallback.Target == null) return false;
		mCachedCallback();
		return true;
	}

	public override bool Equals(object obj)
	{
		EventDelegate other = obj as EventDelegate;
		if (other != null)
		{
			if (mCachedCallback != null && other.mCachedCallback != null) return mCachedCallback.Equals(other.mCachedCallback);
			return ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName && mMethodName != null;
		}
		Callback call = obj as Callback;
		return call != null && (call.Equals(mCachedCallback) || (ReferenceEquals(call.Target, mTarget) && call.Method.Name == mMethodName));
	}

	public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }

	// Runs each delegate of the list; one-shot ones are removed after their call. Delegates may
	// add to or remove from the list while it runs.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			// A null entry is removed from the list here, while NGUI's loop skips it and leaves it
			// in place.
			if (del == null)
			{
				list.RemoveAt(i);
				continue;
			}
			del.Execute();
			if (i >= list.Count || list[i] != del) continue;
			if (del.oneShot)
			{
				list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		int i = list.FindIndex(d => d != null && d.Equals(ev));
		if (i < 0) return false;
		list.RemoveAt(i);
		return true;
	}
}
