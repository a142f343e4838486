/*
 * Shows one game news panel. Refresh loads the texture named in a Params object into the
 * Background cache and stores that object's id, which GetNewsId then reports. The SetPanelContent
 * methods point this object's UIButtonMessage components at a receiver, so clicks and presses are
 * forwarded by method name.
 */
using System;
using UnityEngine;

using com.quaretra.superstar.app.view;

/// <summary>ゲームニュース表示コンポーネント</summary>
public class GameNewsObject : View {
	public class Params : System.IDisposable {
        public int ids;
		public TexturePath path;

		public Params() {
		}

		public void Dispose() {
            // Sets the id to -1, the same value newsId holds before any Refresh.
            this.ids = -1;
		}
    }

	/// <summary>テクスチャキャッシュ</summary>
	public UICache Background;

	private int newsId = -1;

    public int GetNewsId()
    {
        return this.newsId;
    }

	/// <summary>項目のセット</summary>
	/// <param name="p">GameNewsObject.Params クラスのインスタンス</param>
	public void Refresh( GameNewsObject.Params p ) {
        this.Background.texture.SetTexture( p.path, false, true, (Action<bool>)null );
        // newsId changes only here, so GetNewsId returns -1 until the first Refresh. After that it
        // returns whatever id the last Params carried, which is -1 if that Params was disposed.
        this.newsId = p.ids;
	}

	/// <summary>パネルクリック時の通知先を設定</summary>
	public void SetPanelContent( GameObject target, string functionName ) {
		// GetComponent returns a single UIButtonMessage, so only one is set even when the object
		// has several. SetPanelContent2 sets all of them. With no UIButtonMessage the call does
		// nothing.
		UIButtonMessage btnMessage = this.gameObject.GetComponent<UIButtonMessage>();
		if( btnMessage != null ) {
			btnMessage.target = target;
			btnMessage.functionName = functionName;
		}
	}

	/// <summary>パネルクリック時と長押し時通知先を設定
    /// </summary>
	public void SetPanelContent2( GameObject target, string onClick, string onPress ) {
		UIButtonMessage[] btnMessages = this.gameObject.GetComponents<UIButtonMessage>();

		for( int i=0; i<btnMessages.Length; ++i ) {
			if( btnMessages[i] != null ) {
				btnMessages[i].target = target;
				// Every non-null component gets the target. Only OnClick and OnMouseOver triggers
				// get a new function name; components with any other trigger keep their previous
				// one.
				if( btnMessages[i].trigger == UIButtonMessage.Trigger.OnClick ) {
					btnMessages[i].functionName = onClick;
				}
                else
                 if( btnMessages[i].trigger == UIButtonMessage.Trigger.OnMouseOver ) {
					btnMessages[i].functionName = onPress;
				}
			}
		}
	}
}
