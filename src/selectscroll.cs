/*
 * Drag-driven carousel whose items form a ring. OnPress arms dragging and zeroes the drag total;
 * once the drag passes scrollMount either way, scrollCheck plays a scroll animation and locks
 * input, and ScrollEnd, given the direction, shifts the container one cell, updates the index and
 * raises Onselected. sortItems lays the items out again around the selection whenever it reaches
 * an edge item, so a neighbour always sits on each side.
 */
using UnityEngine;

public class selectscroll : MonoBehaviour
{
	public int currentIdx = 0;
	public float scrollMount = 30.0f;
	public float cellWidth = 720.0f;
	public Animator anim;
	bool IsPressed = false;
	bool IsAnimation = false;
	
	public float scrollValue = 0.0f;
	public int itemCount = 6;
	
	public Transform itemObj;
	Vector3 defaultItemsPosition;
	
	Vector3 ItemStartPos;
	public Transform[] items;
	public UISprite[] marks;
	public GameObject guide; 

	public event System.Action<int> Onselected;

	public void OnDrag(Vector2 delta)
	{
		// Drags are ignored during an animation, so one gesture triggers at most one step.
		if (IsPressed && !IsAnimation)
		{
			scrollValue += delta.x;
			scrollCheck(scrollValue);
 		}
	}
	
	public void OnPress(bool isPressed)
	{
		if(!IsAnimation)
		{
			IsPressed = isPressed;
			
			if (isPressed)
			{ 
				scrollValue = 0;
			}
 	 	}
	}

	Vector3 temp;
	void scrollCheck(float value)
	{
		// With scrollMount 30, a drag total of 31 plays scrollLeft and -31 plays scrollRight;
		// anything in between changes nothing.
		if(value > scrollMount)
		{ 
			// The position before the animation is saved so ScrollEnd can offset from it by
			// exactly one cell.
			temp = itemObj.localPosition;
			IsAnimation = true;
			anim.Play(Animator.StringToHash("scrollLeft"));
			AudioController.Play("04 select");
		}
		else if(value < scrollMount * -1.0f)
		{
			temp = itemObj.localPosition;
			IsAnimation = true;
			anim.Play(Animator.StringToHash("scrollRight"));
			AudioController.Play("04 select");
		}			
	}
	
	void ScrollEnd(int direction)
	{
		int nextIdx = currentIdx;
		// A positive direction moves the content one cell right and selects the previous item.
		if(direction > 0) 
		{ 
			//prev
			itemObj.localPosition = new Vector3(temp.x + cellWidth,temp.y, temp.z);
			nextIdx = getPrevItemIdx(currentIdx);
		}
		else
		{
			//next
			itemObj.localPosition = new Vector3(temp.x - cellWidth,temp.y, temp.z);
			nextIdx = getNextItemIdx(currentIdx);
		}
		
		// Clears both flags so a new press is needed before the next step.
		IsPressed = IsAnimation = false;
		setSelected(nextIdx);
		
		
		if(DataTable.Instance.IsFirstSeletScroll.data == true)
		{
			DataTable.Instance.IsFirstSeletScroll.data = false;
			guide.SetActive(false);
		}
	}
	
	int leftestIdx;
	int rightestIdx;
	public void setSelected(int idx)
	{
		// Landing on an edge item triggers a new layout; these fields are set by sortItems, first
		// in Start.
		if(idx == leftestIdx || idx == rightestIdx)
		{
			sortItems(idx);
		}
		
		currentIdx = idx;

		setMark(idx);
		
		if(Onselected != null) Onselected(currentIdx);
	}
	
	void setMark(int idx)
	{
		for(int i = 0; i < marks.Length; i++)
		{
			if( idx == i)
			{
				marks[i].spriteName = "p11_img_b_on";
			}
			else
			{
				marks[i].spriteName = "p11_img_b_off";
			}
		}
	}
	
	void sortItems(int selectIdx)
	{
		if(items.Length > 2)
		{
			itemObj.localPosition = defaultItemsPosition;
			
			// Trace with 6 items and selectIdx 0: item 5 goes to ItemStartPos, then items 0 to 4
			// each sit one cell to the right of the previous one, giving leftest 5 and rightest 4.
			int lIdx = getPrevItemIdx(selectIdx);
			Vector3 tmpPos = ItemStartPos;
			items[lIdx].localPosition = tmpPos;
			
			int rIdx = getNextItemIdx(lIdx);
			
			for(int i = 0; i < items.Length-1; i++)
			{
				items[rIdx].localPosition = items[getPrevItemIdx(rIdx)].localPosition + new Vector3(cellWidth, 0, 0);
				rIdx = getNextItemIdx(rIdx);
			}
			
			
			leftestIdx = lIdx;
			rightestIdx = getPrevItemIdx(lIdx);
		}
		else
		{
			Debug.LogError("selectscroll setSelected array length error. 적어도 3개는 써주세용");
		}
	}
	
	/// <summary>
	/// Indices wrap: the previous of 0 is Length-1, and the next of Length-1 is 0.
	/// </summary>
	int getPrevItemIdx(int idx)
	{
		if(idx == 0)
		{
			idx = items.Length;
		}
		return idx-1;
	}
	int getNextItemIdx(int idx)
	{
		if(idx == items.Length -1)
		{
			idx = -1;
		}
		return idx+1;
	}
	
	void Start()
	{
		// The layout's start is one cell left of item 0's placed position, so selecting item 0
		// leaves it where it was placed.
		ItemStartPos = items[0].localPosition - new Vector3(cellWidth, 0, 0);
		defaultItemsPosition = itemObj.localPosition; 
		sortItems(currentIdx);
		
		
		if(DataTable.Instance.IsFirstSeletScroll.data == true)
		{
			guide.SetActive(true);
		}
	}
	
	
}
