/*
 * Manages a scrolling NGUI grid of slots cloned from a hidden "slot01" template. initialize_slot
 * must run first: it clears earlier slots and finds the view, grid and template. add_slot then
 * clones and sets up each slot, refresh stripes the rows and re-lays out the grid, and find
 * searches the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// UI Scroll List
/// </summary>
public class CUIScrollList : MonoBehaviour {
    
    private List<CSlot> slots;
    private UIScrollView scroll_view;
    private UIGrid ui_grid;
    private GameObject original_slot;
    


    private void destroy_slots()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            // DestroyImmediate removes old slots at once, so they are gone before new slots are
            // added and positioned.
            DestroyImmediate(slots[i].gameObject);
        }

        slots.Clear();
    }

    /// <summary>
    /// Slot 을 초기화시킵니다.
    /// </summary>
    public void initialize_slot()
    {
        if (slots != null)
        {
            destroy_slots();
        }
        slots = new List<CSlot>();
        scroll_view = transform.Find("Scroll view").GetComponent<UIScrollView>();
        ui_grid = transform.Find("Scroll view").Find("UIGrid").GetComponent<UIGrid>();
        
        original_slot = ui_grid.transform.Find("slot01").gameObject;
        // Hiding the template keeps it out of the grid layout; clones are turned on by add_slot.
        original_slot.SetActive(false);
    }

    /// <summary>
    /// Slot 을 추가시킵니다.
    /// </summary>
    public CSlot add_slot<T>() where T : CSlot
    {
        // The clone gets component T, then a CSlotBackground, then initialize() is called.
        CSlot _slot = Instantiate(original_slot).AddComponent<T>();
        // Passing false keeps the template's local transform under the grid.
        _slot.transform.SetParent(ui_grid.transform, false);
        _slot.gameObject.AddComponent<CSlotBackground>();
        _slot.initialize();
        slots.Add(_slot);

        _slot.gameObject.SetActive(true);

        return _slot;
    }

    /// <summary>
    /// 모든 Slot 을 새로고침합니다.
    /// </summary>
    public void refresh()
    {
        // TweenPosition 때문에 코루틴으로 처리
        if (gameObject.activeInHierarchy)
        {
            // If the object is inactive the coroutine cannot start, and no refresh happens.
            StartCoroutine(routine_refresh());
        }
    }

    private IEnumerator routine_refresh()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            // Even indices, starting at 0, get the tinted background, so rows alternate.
            if (i % 2 == 0)
            {
                slots[i].GetComponent<CSlotBackground>().turn_on(true);
            }
            else
            {
                slots[i].GetComponent<CSlotBackground>().turn_on(false);
            }
        }


        // Layout is reset only at the end of the frame.
        yield return new WaitForEndOfFrame();
        scroll_view.ResetPosition();
        ui_grid.Reposition();
    }
    
    /// <summary>
    /// 슬롯을 찾는 함수
    /// </summary>
    public CSlot find(System.Predicate<CSlot> match)
    {
        // Returns the first matching slot, or null when none matches.
        return slots.Find(match);
    }
}
