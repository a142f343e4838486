namespace com.quaretra.superstar.app
{
	/// <summary>
	/// Observer ids LobbyScene registers. They share the Define.VIEW_EVENT number space; the code
	/// gives no number for INBOX and ITEM, so 801/802 (free) are used.
	/// </summary>
	public enum OBSERVER
	{
		NEWS = (int)Define.VIEW_EVENT.NewsUpdate,
		INBOX = 801,
		ITEM = 802,
	}
}
