// Stand-in for the Unity engine's UnityEngine.UI namespace: Text, Image and Button, with only the
// members that src/ and host/ call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public class Button : Behaviour {
		/// <summary>Read-only, so a clone gets listeners of its own.</summary>
		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent {
			readonly List<Action> listeners = new List<Action>();
			public void AddListener(Action call) { listeners.Add(call); }
			public void RemoveAllListeners() { listeners.Clear(); }
			public void Invoke() { foreach (Action call in listeners.ToArray()) call(); }
		}
	}
}
