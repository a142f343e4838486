namespace com.quaretra.superstar.app
{
	/// <summary>
	/// Popup prefab names; ShopPopup opens them by ToString(), so only the names matter.
	/// </summary>
	public enum PopupType
	{
		Popup_Notice_1Btn,
		Popup_Shop_Buy,
		Popup_Sign_Up,
		Popup_Support_1Btn,
	}
}
