// Stand-in for Unity's UI (namespaces UnityEngine.UI and UnityEngine.Events): plain holders of
// what src/ sets; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events {

	public delegate void UnityAction();

	public class UnityEvent {
		private List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) {
			calls.Add(call);
		}

		public void Invoke() {
			foreach (UnityAction call in calls.ToArray()) {
				call();
			}
		}
	}
}

namespace UnityEngine.UI {

	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public float fillAmount = 1;
	}

	public class Text : Graphic {
		public string text = "";
		public int fontSize = 14;
	}

	public class Button : Behaviour {
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent : UnityEvent {
		}

		/// <summary>
		/// A copy gets its own onClick.
		/// </summary>
		internal override Component Clone(GameObject copy) {
			Button c = (Button)base.Clone(copy);
			c.onClick = new ButtonClickedEvent();
			return c;
		}
	}

	public class ScrollRect : Behaviour {
		public Vector2 normalizedPosition;
	}
}
