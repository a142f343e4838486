/*
 * Base for the main screen views: its two private toggles enable or disable every UIPanel beneath
 * this object, and calls to them are compiled only when the named conditional symbol is defined.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view {
	public abstract class MainView : View{

		[System.Diagnostics.Conditional("xxxxx")]
		private void ShowPanels(){
			UIPanel[] panels = this.gameObject.GetComponentsInChildren<UIPanel>();
			foreach( UIPanel p in panels ){
				p.enabled = true;
			}
		}
		
		[System.Diagnostics.Conditional("xxxxx")]
		private void HidePanels(){
			UIPanel[] panels = this.gameObject.GetComponentsInChildren<UIPanel>();
			foreach( UIPanel p in panels ){
				p.enabled = false;
			}
		}
	}
}
