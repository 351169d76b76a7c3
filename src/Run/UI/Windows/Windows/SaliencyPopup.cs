using UnityEngine;

namespace Saliency
{
    // A prompt shown beside a window (split beside it or on top of it) while the window waits.
    public class SaliencyPopup : MonoBehaviour
    {
        public enum SaliencyType { Prompt, CallEvent }

        public SaliencyType type;
        public bool verticalSplit;
        public bool onTop;

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
