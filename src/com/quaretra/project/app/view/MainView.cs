/*
 * Turns every UIPanel on this object and its active children on or off together;
 * GetComponentsInChildren without its flag skips inactive objects.
 */
using UnityEngine;

namespace com.quaretra.project.app.view {
	public abstract class MainView : NView {
		void ShowPanels() {
			UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>();
			foreach(UIPanel panel in panels) {
				panel.enabled = true;
			}
		}
		void HidePanels() {
			UIPanel[] panels = gameObject.GetComponentsInChildren<UIPanel>();
			foreach(UIPanel panel in panels) {
				panel.enabled = false;
			}
		}
	}

}
