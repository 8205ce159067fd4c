// Stand-in for the Unity engine's UI and events: images, texts and buttons whose clicks the host
// sends through onClick. Nothing is drawn: the host lists what is shown.
using System.Collections.Generic;

namespace UnityEngine.Events {

	public delegate void UnityAction();

	public class UnityEvent {
		readonly List<UnityAction> Listeners = new List<UnityAction>();
		public void AddListener(UnityAction call){ Listeners.Add(call); }
		public void Invoke(){ foreach(UnityAction Call in Listeners.ToArray()){ Call(); } }
	}
}

namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : Behaviour {
		public string text = "";
	}

	public class Button : Behaviour {
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}
}
