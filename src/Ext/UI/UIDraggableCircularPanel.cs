using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A recycling scroll list: its child objects (the Items, in child order) stand ItemSize apart along
/// the list and are refilled through OnEventUpdateData whenever one moves to another entry, so a few
/// objects show any number of entries. Scroll positions use the same units (entry i is at the front
/// at i * ItemSize; ViewSize is the visible length). IsLoop wraps the list round; otherwise the
/// position stays within 0..MaximumScrollBounds. OnPress/OnDrag from the UI camera scroll it; with
/// IsPaging a release settles on the nearest entry. OnEventUpdatePage reports the entry at the front
/// when it changes (and once on SetItemCount), OnEventUpdateScroll each notified scroll. An item
/// object is named ItemOffsetCount + its entry, so a click handler reads the entry from the name.
/// </summary>
public class UIDraggableCircularPanel : MonoBehaviour
{
	/// <summary>EQUIDISTANT lays the items evenly; MERCATOR spreads them apart away from the centre of the view.</summary>
	public enum LIST_ALGORITHM { MERCATOR, EQUIDISTANT }

	public class OnEventUpdateDataParam
	{
		public int offsetIndex;
		public int controlOriginalArrayIndex;
		public GameObject dpo;
	}

	public class OnEventUpdatePageParam
	{
		public int pageIndex;
	}

	public class OnEventUpdateScrollParam
	{
	}

	/// <summary>One recycled item object: its place among the panel's children and the entry it shows.</summary>
	public class Item
	{
		public GameObject dpo;
		public int originalControlArrayIndex;
		public int offsetIndex;
		internal int Slot = int.MinValue;
		internal Vector3 Home;
	}

	public float ItemSize = 100f;
	public float ViewSize = 100f;
	public bool IsVertical;
	public bool IsLoop;
	public bool IsPaging;
	public int ItemOffsetCount;
	public float MercatorRadius = 500f;
	/// <summary>How fast an animated scroll closes in on its target (per second, exponential).</summary>
	public float Speed = 8f;
	public LIST_ALGORITHM ListAlgorithm = LIST_ALGORITHM.EQUIDISTANT;

	public Action<OnEventUpdateDataParam> OnEventUpdateData;
	public Action<OnEventUpdatePageParam> OnEventUpdatePage;
	public Action<OnEventUpdateScrollParam> OnEventUpdateScroll;

	const float Eps = 1e-3f;
	List<Item> items;
	int count;
	float position, target;
	bool moving, pressed;
	int page = int.MinValue;

	public List<Item> Items
	{
		get
		{
			if (null == items)
			{
				items = new List<Item>();
				for (int i = 0; i < transform.childCount; ++i)
				{
					Transform t = transform.GetChild(i);
					items.Add(new Item { dpo = t.gameObject, originalControlArrayIndex = i, offsetIndex = -1, Home = t.localPosition });
				}
			}
			return items;
		}
	}

	/// <summary>The clipping panel on this object, which draws the list.</summary>
	public UIPanel Panel { get { return GetComponent<UIPanel>(); } }
	public float CurrentScrollPosition { get { return position; } }
	public bool IsMoving { get { return moving; } }
	public bool IsPressed { get { return pressed; } }
	public float MaximumScrollBounds { get { return IsLoop ? count * Step : Mathf.Max(0f, count * Step - ViewSize); } }
	public int CurrentFirstIndex { get { return Value2Offset(Front(position)); } }
	/// <summary>The entry after the last one in view.</summary>
	public int CurrentEndIndex
	{
		get
		{
			int end = (int)Math.Ceiling((position + ViewSize) / Step - Eps);
			return IsLoop ? Value2Offset(end) : Mathf.Min(count, end);
		}
	}
	/// <summary>The entry at the front once a running scroll animation ends.</summary>
	public int NextFirstIndex { get { return Value2Offset(Front(moving ? target : position)); } }

	float Step { get { return (0f < ItemSize) ? ItemSize : 1f; } }

	int Front(float pos)
	{
		int i = (int)Math.Floor(pos / Step + Eps);
		return IsLoop ? i : Mathf.Clamp(i, 0, Mathf.Max(0, count - 1));
	}

	/// <summary>The entry shown at a list place (a looping list repeats its entries on either side).</summary>
	public int Value2Offset(int index)
	{
		return (IsLoop && 0 < count) ? ((index % count) + count) % count : index;
	}

	public float CalcCenterScrollPos(int index)
	{
		return index * Step + (Step - ViewSize) * 0.5f;
	}

	/// <summary>The position limited to the list's bounds (a looping list has none).</summary>
	public float CalcScrollBoundsDefault(float pos)
	{
		return IsLoop ? pos : Mathf.Clamp(pos, 0f, MaximumScrollBounds);
	}

	/// <summary>New entries: every item is refilled, a page event reports the front, and the list goes to scrollPosition.</summary>
	public void SetItemCount(int count, float scrollPosition = 0f, bool isAnimate = false)
	{
		this.count = Mathf.Max(0, count);
		page = int.MinValue;
		foreach (Item it in Items) it.Slot = int.MinValue;
		moving = false;
		Move(isAnimate ? position : scrollPosition, true);
		if (isAnimate) SetAnimateScroll(scrollPosition);
	}

	/// <summary>Scrolls the entry to the front; a looping list takes the shorter way round.</summary>
	public void SetFirstIndex(int index, bool isAnimate = false)
	{
		int place;
		if (IsLoop && 0 < count)
		{
			int from = Front(moving ? target : position);
			int d = Value2Offset(index) - Value2Offset(from);
			if (d > count / 2) d -= count;
			else if (d < -(count - 1) / 2) d += count;
			place = from + d;
		}
		else place = Mathf.Clamp(index, 0, Mathf.Max(0, count - 1));
		if (isAnimate) SetAnimateScroll(place * Step);
		else SetScroll(place * Step, true);
	}

	public void SetScroll(float position, bool isNotify)
	{
		moving = false;
		Move(position, isNotify);
	}

	public void SetAnimateScroll(float position)
	{
		target = CalcScrollBoundsDefault(position);
		moving = Mathf.Abs(target - this.position) > Eps;
		if (!moving) Move(target, true);
	}

	/// <summary>Refills every item in view (the entries' data changed).</summary>
	public void Refresh()
	{
		foreach (Item it in Items) it.Slot = int.MinValue;
		Layout();
	}

	void Move(float pos, bool isNotify)
	{
		position = CalcScrollBoundsDefault(pos);
		Layout();
		if (!isNotify) return;
		if (null != OnEventUpdateScroll) OnEventUpdateScroll(new OnEventUpdateScrollParam());
		int front = CurrentFirstIndex;
		if (front == page || 0 == count) return;
		page = front;
		if (null != OnEventUpdatePage) OnEventUpdatePage(new OnEventUpdatePageParam { pageIndex = front });
	}

	// Item place % n shows place: an item keeps its entry while it stays in view.
	void Layout()
	{
		List<Item> list = Items;
		int n = list.Count;
		if (0 == n) return;
		int first = (int)Math.Floor(position / Step + Eps);
		Vector3 origin = list[0].Home;
		for (int k = 0; k < n; ++k)
		{
			int place = first + k;
			Item it = list[((place % n) + n) % n];
			bool visible = 0 < count && (IsLoop || (0 <= place && place < count));
			it.dpo.SetActive(visible);
			if (!visible)
			{
				it.Slot = int.MinValue;
				continue;
			}
			float along = Spread(place * Step - position);
			Vector3 p = it.Home;
			if (IsVertical) p.y = origin.y - along;
			else p.x = origin.x + along;
			it.dpo.transform.localPosition = p;
			if (it.Slot == place) continue;
			it.Slot = place;
			it.offsetIndex = Value2Offset(place);
			it.dpo.name = (ItemOffsetCount + it.offsetIndex).ToString();
			if (null != OnEventUpdateData) OnEventUpdateData(new OnEventUpdateDataParam { offsetIndex = it.offsetIndex, controlOriginalArrayIndex = it.originalControlArrayIndex, dpo = it.dpo });
		}
	}

	// MERCATOR: the distance u of an item from the centre of the view becomes R ln tan(pi/4 + u/2R).
	float Spread(float along)
	{
		if (LIST_ALGORITHM.MERCATOR != ListAlgorithm || 0f >= MercatorRadius) return along;
		float centre = (ViewSize - Step) * 0.5f;
		double phi = Math.Max(-1.5, Math.Min(1.5, (along - centre) / MercatorRadius));
		return centre + (float)(MercatorRadius * Math.Log(Math.Tan(Math.PI / 4 + phi / 2)));
	}

	void Update()
	{
		if (!moving || pressed) return;
		float next = position + (target - position) * (float)(1.0 - Math.Exp(-Speed * Time.deltaTime));
		if (Mathf.Abs(target - next) < 0.5f)
		{
			next = target;
			moving = false;
		}
		Move(next, true);
	}

	// Touches on the panel (or forwarded from its items) from the UI camera.
	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		pressed = isPressed;
		if (isPressed) moving = false;
		else if (IsPaging) SetAnimateScroll((float)Math.Round(position / Step) * Step);
	}

	void OnDrag(Vector2 delta)
	{
		if (!enabled || !pressed) return;
		Move(position + (IsVertical ? delta.y : -delta.x), true);
	}
}
