/*
 * Base for menu lists of selectable buttons under a list transform. On enable it removes null
 * entries from a hand-filled list and calls Refresh. On Initialize it picks a starting selection
 * and gives the elements explicit navigation. Vertical lists chain their active, interactable
 * elements up and down, wrapping from the last element back to the first. Select falls back to
 * whatever the event system already has selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PelbeLia;
using NaughtyAttributes;
using System.Linq;

public class ButtonList : MenuElement
{
    public static Color nullColor = Color.clear; // A highlight shown as nothing
    public Transform listTransform;
    public enum LISTLAYOUT {Vertical, Horizontal, Grid};
    public LISTLAYOUT layout;

    public bool isGrid{get { return layout == LISTLAYOUT.Grid; }}
    public bool isVertical {get { return layout == LISTLAYOUT.Vertical; }}
    public bool isHorizontal {get { return layout == LISTLAYOUT.Horizontal; }}
    

    /// <summary>
    /// When true, the inspector hides listElements and OnEnable skips removing null entries.
    /// </summary>
    public bool autoDetectListElements;
    [HideIf("autoDetectListElements")]
    public List<Selectable> listElements = new ();

    /// <summary>
    /// When set, InitializeSelection tries the first active child of listTransform before falling
    /// back to listElements.
    /// </summary>
    public bool useFirstActive;

    [HideIf("isVertical")]
    public Selectable selectOnUp;
    [HideIf("isVertical")]
    public Selectable selectOnDown;

    [HideIf("isHorizontal")]
    public Selectable selectOnLeft;
    [HideIf("isHorizontal")]
    public Selectable selectOnRight;

    [ShowIf("isGrid")]
    public int maxGridWidth;

    [ShowIf("isGrid")]
    public int maxGridHeight;

    public List<Selectable> activeList;

    // The list's buttons, in order
    public List<ButtonFlag> unlockedList
    {
        get
        {
            // Builds a new list on every access. It includes nested descendants but only active
            // ones, since inactive objects are not included.
            return listTransform.GetComponentsInChildren<ButtonFlag>().ToList();
        }
    }

    public virtual void Refresh()
    {

    }
    
    [Button("Auto Detect Elements", EButtonEnableMode.Always)]
    public void AutoDetectElements()
    {
        listElements.Clear();
        // Only direct children are checked, and each is added once at most.
        for (int i = 0; i < listTransform.childCount; i++)
        {
            Transform t = listTransform.GetChild(i);
            if(t.TryGetComponent(out Selectable s))
            {
                listElements.Add(s);
            }
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        if(!autoDetectListElements) 
        {
            // Walks backward so that RemoveAt does not shift entries not yet visited.
            for (int i = listElements.Count - 1; i > -1; i--)
            {
                if(listElements[i] == null)
                {
                    listElements.RemoveAt(i);
                }
            }
        }
          
        // Refresh runs every time the list is enabled; the base Refresh does nothing.
        EnableInit();

    }

    public void EnableInit()
    {
        Refresh();
    }

    public IEnumerator RefreshListRoutine()
    {
        // Waits for two end-of-frame points before refreshing, and must be started as a coroutine
        // by the caller.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        Refresh();
    }

    public override void Initialize()
    {
        base.Initialize();

        InitializeSelection();
        InitializeNavigation();
    }

    public override Selectable Select()
    {
        base.Select();

        // Adopts the event system's current selection, so something must already be selected at
        // this point.
        if(_startingSelectedObject == null)
        {
            _startingSelectedObject = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
        }
        EventSystem.current.SetSelectedGameObject(_startingSelectedObject.gameObject);
        return _startingSelectedObject;
    }

    public GameObject FindFirstActive()
    {
        // Returns the first child that is active in the hierarchy, whether or not it has a
        // Selectable.
        for (int i = 0; i < listTransform.childCount; i++)
        {
            Transform t = listTransform.GetChild(i);
            if(t.gameObject.activeInHierarchy)
            {
                return t.gameObject;
            }
        }

        return null;
    }

    public void RemoveDuplicatesFromListElements()
    {
        // Keeps the first occurrence of each element in its original order, and replaces the list
        // with a new instance.
        List<Selectable> newList = new List<Selectable>();

        for (int i = 0; i < listElements.Count; i++)
        {
            if(!newList.Contains(listElements[i]))
            {
                newList.Add(listElements[i]);
            }
        }

        listElements = newList;
    }

    public virtual void InitializeSelection()
    {
        // A starting object that is hidden or not interactable is dropped, so a usable one is
        // chosen below.
        if(_startingSelectedObject != null && (_startingSelectedObject.gameObject.activeInHierarchy == false || _startingSelectedObject.interactable == false))
        {
            _startingSelectedObject = null;
        }  
          
        if(_startingSelectedObject == null)
        {
            if(useFirstActive)
            {
                var firstActiveObject = FindFirstActive();
                if(firstActiveObject != null)
                    _startingSelectedObject = firstActiveObject.GetComponent<Selectable>();
            }
        }
        if(_startingSelectedObject == null)
        {
            // Last fallback: the first entry that passes ElementValid, or null if none passes.
            _startingSelectedObject = (listElements.FirstOrDefault(ElementValid));
        }
    }

    public virtual void InitializeNavigation()
    {
        for (int i = 0; i < listElements.Count; i++)
        {
            var s = listElements[i];
            Navigation n = s.navigation;
            // Navigation is a struct, so the layout helpers work on copies and return them
            // unchanged. Only the explicit mode set here is written back.
            n.mode = Navigation.Mode.Explicit;

            if(isGrid)
            {
                InitNavigationGrid(n, i);
            }

            if(isVertical)
            {
                InitNavigationVertical(n, i);
            }

            if(isHorizontal)
            {
                InitNavigationHorizontal(n, i); 
            }

            s.navigation = n;
        }
        if(isVertical)
        {
            // Only interactable, active elements join the chain, so up and down skip hidden or
            // disabled buttons.
            IEnumerable<Selectable> activeElements = listElements.Where(i=>i.interactable && i.gameObject.activeInHierarchy);
            // Appending the first element makes the last element's down wrap to the top. For
            // active A, B, C the sequence is A, B, C, A: A goes down to B, B to C, and C back to
            // A. With no active elements a null is appended, and the loop below does not run.
            activeElements = activeElements.Append(activeElements.FirstOrDefault());

            for (int i = 0; i < activeElements.Count() - 1; i++)
            {
                var s = activeElements.ElementAt(i);
                Navigation n = s.navigation;

                n.mode = Navigation.Mode.Explicit;
                n.selectOnDown = activeElements.ElementAt(i + 1);
                if((i - 1) > -1)
                {
                    // Each element after the first points up to the one before it.
                    n.selectOnUp = activeElements.ElementAt(i - 1);
                }
                
                if(i == activeElements.Count() - 1)
                {
                    n.selectOnDown = selectOnDown;
                }

                if(i == 0)
                {
                    // The first element's up leaves the list through selectOnUp.
                    n.selectOnUp = selectOnUp;
                }

                s.navigation = n;
            }
        }
    }

    public Navigation InitNavigationGrid(Navigation n, int index)
    {
        return n;
    }

    public Navigation InitNavigationVertical(Navigation n, int index)
    {

        return n;
    }

    public Navigation InitNavigationHorizontal(Navigation n, int index)
    {

        return n;
    }

    public virtual bool ElementValid(Selectable s)
    {
        if(s == null) return false;

        // An element carrying a StartElement is never taken as the default selection.
        if(s.GetComponent<StartElement>()) return false;

        // The element must also be enabled, interactable and active in the hierarchy.
        return s.enabled == true && s.interactable == true && s.gameObject.activeInHierarchy == true;
    }

    public override void Update()
    {
        base.Update();
    }
}
