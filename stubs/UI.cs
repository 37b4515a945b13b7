// Plain stand-in for the Unity engine (not the engine): the UI components the scripts use and
// UnityEvent. Nothing is drawn; a Button's onClick is invoked by whoever presses it.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Button : Selectable
	{
		public readonly Events.UnityEvent onClick = new Events.UnityEvent();
	}
}
