// Stand-in for UnityEngine.MonoBehaviour (the engine is not in the repository).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnableCalled, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<EngineHost.Invocation> invokes = new List<EngineHost.Invocation>();

		public bool useGUILayout { get; set; }

		// Brings Awake/OnEnable/OnDisable up to date with the object's active state.
		internal void RefreshState(bool active)
		{
			if (active)
			{
				if (!awoken)
				{
					awoken = true;
					EngineHost.Call(this, "Awake");
					if (destroyed || !gameObjectValue.activeInHierarchy) return;
				}
				if (enabledValue && !onEnableCalled)
				{
					onEnableCalled = true;
					EngineHost.Call(this, "OnEnable");
				}
				else if (!enabledValue && onEnableCalled)
				{
					onEnableCalled = false;
					EngineHost.Call(this, "OnDisable");
				}
			}
			else
			{
				if (onEnableCalled)
				{
					onEnableCalled = false;
					EngineHost.Call(this, "OnDisable");
				}
				if (awoken && !gameObjectValue.activeInHierarchy)
				{
					StopAllCoroutines();
				}
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (destroyed || !gameObjectValue.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine, null);
			coroutines.Add(co);
			EngineHost.coroutines.Add(co);
			co.Advance();
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMessage(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			// A method that returns no enumerator starts nothing (HeaderAndFooterScene.EndCoroutine returns null).
			if (routine == null) return null;
			Coroutine co = StartCoroutine(routine);
			if (co != null) co.methodName = methodName;
			return co;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.methodName == methodName) co.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.routine == routine) co.Stop();
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) routine.Stop();
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray()) co.Stop();
		}

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new EngineHost.Invocation { methodName = methodName, at = Time.time + time, repeat = repeatRate, frame = Time.frameCount });
		}

		public void CancelInvoke()
		{
			invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			invokes.RemoveAll(i => i.methodName == methodName);
		}

		public bool IsInvoking()
		{
			return invokes.Count > 0;
		}

		public bool IsInvoking(string methodName)
		{
			return invokes.Exists(i => i.methodName == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
