/*
 * The last JournalUI to wake becomes current. It counts tutorials from the active save's table and
 * rebuilds the panel's list only while the panel is showing.
 */
using System.Linq;
using TMPro;
using UnityEngine;

namespace UI.Journal
{
    /// <summary>
    /// The journal's tutorial page: how many tutorials were seen, and their list.
    /// </summary>
    public class JournalUI : MonoBehaviour
    {
        public static JournalUI current;

        public TutorialPanel tutorialPanel;
        public TextMeshProUGUI seenCount;

        public void Awake()
        {
            current = this;
        }

        public void RefreshCounts()
        {
            var table = CrabFile.current.progressData.tutorials.tutorialTable;
            // A tutorial counts as seen only at value 1, so the values {1,0,1} show 2/3.
            seenCount.text = $"{table.Values.Count(v => v == 1)}/{table.Count}";
        }

        public void RefreshTutorialState()
        {
            if (tutorialPanel.gameObject.activeInHierarchy)
                tutorialPanel.SpawnTutorials();
        }
    }
}
