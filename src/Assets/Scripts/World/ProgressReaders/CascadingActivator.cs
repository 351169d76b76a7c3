using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script For Managing a set of progress gates as a cascading activation system
/// </summary>
public class CascadingActivator : ProgressReaderBase
{
    [InfoBox("This is a progress reader designed to control a progressing state of something throughout the game.\r\n" +
        " * it ensures that exactly one of the entries in the content list will be active.\r\n" +
        " * the contentList is designed to be structured in chronological order, and as such the LATER elements on the list take priority.\r\n" +
        " * IE: if entry 3 fulfills its requirements, it will be visible, and entries 0-2 will NOT, regardless of their validity.")]
    public GameObject defaultContent;
    public List<CascadingActivatorEntry> contentList;

    /// <summary>
    /// Hides the base events, since the outcome is expressed through content instead.
    /// </summary>
    public override bool showDefaultEvents => false;

    /// <summary>
    /// It is assumed content 0 is the initial element, and does not need to be published by our logic
    /// </summary>
    public void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// cleanup our events
    /// </summary>
    public virtual void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// OR returns on the first set flag and AND on the first unset one. Otherwise the last flag
    /// decides, and an empty showIf gives false.
    /// </summary>
    public bool ContentValid(CascadingActivatorEntry entry, ProgressData data)
    {
        bool looseState = false;
        foreach (var item in entry.showIf)
        {
            looseState = item.levelEnum.getterFunc(item.levelEnum)(data)(ParseChoice(item));

            //shortcut out of check
            if (looseState && entry.mode == CascadingActivatorEntry.CascadingActivatorEntryLogicMode.OR)
                return true;

            if (!looseState && entry.mode == CascadingActivatorEntry.CascadingActivatorEntryLogicMode.AND)
                return false;
        }

        return looseState;
    }

    public override void UpdateState(ProgressData data)
    {
        defaultContent.SetActive(false);

        int activeIndex = -1;
        // No break: the last valid entry wins, whatever comes before it.
        for (int i = 0; i < contentList.Count; i++)
        {
            if (ContentValid(contentList[i], data))
            {
                activeIndex = i;
            }
        }

        // When no entry is valid, the list's content is left as it was and only the default is
        // shown.
        if (activeIndex == -1)
        {
            //default condition, 
            defaultContent.SetActive(true);
        }
        else
        {
            for (int i = 0; i < contentList.Count; i++)
            {
                if (i == activeIndex)
                {
                    //activate current high water mark content
                    contentList[i].content.SetActive(true);
                }
                else
                {
                    //deactivate all other content
                    contentList[i].content.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// A nice inspector structure containing logic for chaining content cascade
    /// </summary>
    [Serializable]
    public class CascadingActivatorEntry
    {
        /// <summary>
        /// Handles the logic mode for the progress requirement
        /// </summary>
        public enum CascadingActivatorEntryLogicMode
        {
            OR, AND,
        }

        /// <summary>
        /// The content we'd like to reveal in the world
        /// Max 1 per list entry
        /// </summary>
        public GameObject content;
        /// <summary>
        /// Logic mode is defaulted to OR, unless specified
        /// </summary>
        public CascadingActivatorEntryLogicMode mode;

        /// <summary>
        /// This is an array to allow easy checks for a set of combined progress requirements
        /// </summary>
        public ProgressReaderBase.ChoiceEnum[] showIf;
    }
}
