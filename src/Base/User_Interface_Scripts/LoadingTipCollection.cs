/*
 * Picks a loading tip string at random from the asset's list, skipping tips already shown and tips
 * whose skill or progress condition is not met. The shown-tips history is static, so every
 * collection asset shares it. Once nothing is left, the history is reset and only tips with no
 * condition can be picked.
 */
using System.Collections.Generic;
using UnityEngine;
using Belvinia.Strings;

[CreateAssetMenu(menuName = "Meta Data/Loading Tip Collection")]
public class LoadingTipCollection : ScriptableObject {

    [System.Serializable]
    public class LoadingTipEntry {
        
        [Localized]
        public string index;
        public bool requireSkill;
        public SkillTreeUnlocks skillRequired;
        public bool requireProgress;
        public ProgressReaderBase.ChoiceEnum progressRequired;

        /// <summary>
        /// A condition is checked only when its flag is set, so skillRequired and progressRequired
        /// are ignored otherwise.
        /// </summary>
        public bool CanDisplay() {
            if (requireSkill && (!skillRequired.IsUnlocked())) {
                return false;
            }
            
            if (requireProgress && (!ProgressReaderBase.IsSet(progressRequired))) {
                return false;
            }
            return true;
        }
    }
    
    public List<LoadingTipEntry> loadingTips;
    public string importPrefix;

    public static List<string> displayedEntries = new();
    public string GetRandomEntry() {
        var availableTips = loadingTips.FindAll(t =>!displayedEntries.Contains(t.index) && t.CanDisplay());
        
        List<LoadingTipEntry> lockedItems;
        
        // In this fallback, tips flagged with either requirement are left out even if their
        // condition is now met.
        if (availableTips.Count == 0) {
            displayedEntries.Clear();
            lockedItems = loadingTips.FindAll(t => t.requireProgress || t.requireSkill);
            availableTips = loadingTips.FindAll(t => !lockedItems.Contains(t));
        } else {
            availableTips.Sort((a, b) => a.requireSkill.CompareTo(b.requireSkill));
            availableTips.Sort((a, b) => a.requireProgress.CompareTo(b.requireProgress));
        }
        
        var chosen = availableTips[Random.Range(0, availableTips.Count)];
        
        displayedEntries.Add(chosen.index);
        return chosen.index;
    }
}
