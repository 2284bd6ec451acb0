// Stand-in for UnityEngine's Input, Touch, attributes, SendMessageOptions and the Android bridge (the engine is not in the repository).
using System;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver, DontRequireReceiver
	}

	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	// No screen here: no touches and no buttons held unless a test sets them.
	public static class Input
	{
		public static Touch[] touches { get; set; } = new Touch[0];
		public static Vector3 mousePosition { get; set; }
		public static bool[] mouseButtons = new bool[3];
		public static bool[] mouseButtonsDown = new bool[3];
		public static bool[] mouseButtonsUp = new bool[3];
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return touches.Length; } }
		/// <summary>
		/// Always false in this stub, even when a test fills mouseButtons; Unity reports true while
		/// any key or mouse button is held.
		/// </summary>
		public static bool anyKey { get { return false; } }

		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetMouseButton(int button) { return mouseButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseButtonsUp[button]; }
		/// <summary>
		/// Every axis name reads 0 here, including names that are not set up; Unity throws an
		/// ArgumentException for an axis missing from the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) { return 0f; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
		public AddComponentMenu(string menuName, int order) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class MultilineAttribute : Attribute
	{
		public MultilineAttribute() { }
		public MultilineAttribute(int lines) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TextAreaAttribute : Attribute
	{
		public TextAreaAttribute() { }
		public TextAreaAttribute(int minLines, int maxLines) { }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute() { }
		public SpaceAttribute(float height) { }
	}

	// No Java VM here (a device without JNI): every call answers an empty value, objects are blank ones.
	public class AndroidJavaObject : IDisposable
	{
		readonly string description;

		/// <summary>
		/// The stub keeps only the class name and creates no Java object; Unity builds the object
		/// through JNI and throws when the class cannot be found.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			description = className;
		}

		static T Empty<T>(string what)
		{
			if (typeof(T) == typeof(string)) return (T)(object)string.Empty;
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(what);
			return default(T);
		}

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) { return Empty<T>(description + "." + methodName + "()"); }
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) { return Empty<T>(description + "." + methodName + "()"); }
		public T Get<T>(string fieldName) { return Empty<T>(description + "." + fieldName); }
		public void Set<T>(string fieldName, T val) { }
		public T GetStatic<T>(string fieldName) { return Empty<T>(description + "." + fieldName); }
		public void SetStatic<T>(string fieldName, T val) { }
		public void Dispose() { }
		public override string ToString() { return description; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}

namespace UnityEngine.Serialization
{
	// src/ChipObject.cs imports this namespace and uses nothing from it.
	internal sealed class SerializationNamespace
	{
	}
}
