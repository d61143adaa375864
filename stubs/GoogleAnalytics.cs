// Stand-in for Google Analytics (GoogleAnalyticsV3, EventHitBuilder), an analytics service:
// it sends nothing and logs what it gets.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {

	public void StartSession () {
		Debug.Log ("[analytics] session started");
	}

	public void StopSession () {
		Debug.Log ("[analytics] session stopped");
	}

	public void LogEvent (EventHitBuilder builder) {
		Debug.Log ("[analytics] event " + builder.category + "/" + builder.action + "/" + builder.label + "/" + builder.value);
	}
}

public class EventHitBuilder {
	public string category, action, label;
	public long value;

	public EventHitBuilder SetEventCategory (string category) {
		this.category = category;
		return this;
	}

	public EventHitBuilder SetEventAction (string action) {
		this.action = action;
		return this;
	}

	public EventHitBuilder SetEventLabel (string label) {
		this.label = label;
		return this;
	}

	public EventHitBuilder SetEventValue (long value) {
		this.value = value;
		return this;
	}
}
