using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A recycling, wrap-around scroll list: a few item objects (Items) are moved along the list and
/// refilled through OnEventUpdateData as the list scrolls; OnEventUpdatePage reports the page in
/// front, OnEventUpdateScroll every scroll change. Item objects are named ItemOffsetCount + their
/// offset index, so a click handler gets the index back from the name.
/// </summary>
public class UIDraggableCircularPanel : MonoBehaviour
{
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

	/// <summary>One recycled item object: its place in the panel's children and the data index it shows.</summary>
	public class Item
	{
		public GameObject dpo;
		public int originalControlArrayIndex;
		public int offsetIndex;
	}

	public UIPanel Panel;
	public float ItemSize = 100f;
	public int ItemOffsetCount;
	public LIST_ALGORITHM ListAlgorithm = LIST_ALGORITHM.EQUIDISTANT;
	public readonly List<Item> Items = new List<Item>();

	public Action<OnEventUpdateDataParam> OnEventUpdateData;
	public Action<OnEventUpdatePageParam> OnEventUpdatePage;
	public Action<OnEventUpdateScrollParam> OnEventUpdateScroll;

	const string TODO = "issue 6: UIDraggableCircularPanel scrolling";

	public int CurrentFirstIndex { get { throw new NotImplementedException(TODO); } }
	public int CurrentEndIndex { get { throw new NotImplementedException(TODO); } }
	public int NextFirstIndex { get { throw new NotImplementedException(TODO); } }
	public float CurrentScrollPosition { get { throw new NotImplementedException(TODO); } }
	public float MaximumScrollBounds { get { throw new NotImplementedException(TODO); } }
	public bool IsMoving { get { throw new NotImplementedException(TODO); } }
	public bool IsPressed { get { throw new NotImplementedException(TODO); } }

	public void SetItemCount(int count, float scrollPosition = 0f, bool isResetItems = false)
	{
		throw new NotImplementedException(TODO);
	}

	public void SetFirstIndex(int index, bool isAnimate = false)
	{
		throw new NotImplementedException(TODO);
	}

	public void SetScroll(float position, bool isNotify)
	{
		throw new NotImplementedException(TODO);
	}

	public void SetAnimateScroll(float position)
	{
		throw new NotImplementedException(TODO);
	}

	public void Refresh()
	{
		throw new NotImplementedException(TODO);
	}

	public float CalcCenterScrollPos(int index)
	{
		throw new NotImplementedException(TODO);
	}

	public float CalcScrollBoundsDefault(float position)
	{
		throw new NotImplementedException(TODO);
	}

	public int Value2Offset(int index)
	{
		throw new NotImplementedException(TODO);
	}
}
