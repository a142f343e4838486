/*
 * Forwards press and drag input to the child object named itemlist, but only when newsType is
 * DailyRank or WeeklyRank. For every other news type the input stops at this object.
 */
using UnityEngine;

public class InfoDisplayObject : MonoBehaviour {
	public enum NewsType
	{
        None = 0
	  , ImageNews
      , ImageVersus
      , VersusRank
      , DailyRank
      , WeeklyRank
	}

    public NewsType newsType = NewsType.None;
  	    
	public GameObject ChildPanel { get; set; }

	void Awake() {
		// The object needs a direct child named itemlist, because the input handlers below send to
		// it without a null check.
		this.ChildPanel = this.gameObject.transform.FindChild("itemlist").gameObject;
	}

    void OnPress(bool pressed)
    {
        if (this.newsType == NewsType.DailyRank || this.newsType == NewsType.WeeklyRank )
        {
            this.ChildPanel.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (this.newsType == NewsType.DailyRank || this.newsType == NewsType.WeeklyRank )
        {
            this.ChildPanel.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
        }
    }
}
