// Stand-in for the Unity engine: events and the attributes that the scripts carry.
namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent {
		UnityAction listeners;
		public void AddListener(UnityAction call) { listeners += call; }
		public void Invoke() { listeners?.Invoke(); }
	}

	public class UnityEvent<T0, T1> {
		UnityAction<T0, T1> listeners;
		public void AddListener(UnityAction<T0, T1> call) { listeners += call; }
		public void Invoke(T0 arg0, T1 arg1) { listeners?.Invoke(arg0, arg1); }
	}
}

namespace UnityEngine {
	public abstract class PropertyAttribute : System.Attribute { }

	public class HeaderAttribute : PropertyAttribute {
		/// <summary>
		/// The header text is dropped here; Unity's HeaderAttribute keeps it in its header field.
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	public class RangeAttribute : PropertyAttribute {
		public RangeAttribute(float min, float max) { }
	}

	public class SpaceAttribute : PropertyAttribute {
		public SpaceAttribute(float height) { }
	}

	public class HideInInspector : System.Attribute { }
	public class SerializeField : System.Attribute { }
	public class ExecuteInEditMode : System.Attribute { }

	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : System.Attribute {
		public System.Type m_Type0;
		public RequireComponent(System.Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
