/*
 * Holds a link address and an alternate Chinese address, with no behavior.
 */
using UnityEngine;
using UnityEngine.Events;

public class WebsiteLink : MonoBehaviour {
    public string url;
    public string alternateChineseUrl;
}
