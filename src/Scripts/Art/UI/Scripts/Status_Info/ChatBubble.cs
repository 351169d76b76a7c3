/*
 * Tracks whether an NPC's chat bubble is shown and tells the NPC when it opens and closes. Any
 * dialogue starting closes the bubble. The bubble can be placed on screen above the NPC while the
 * player is near, and a static counter gives each bubble an index when it wakes.
 */
using UnityEngine;
using PelbeLia;
using NaughtyAttributes;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Rendering;

public class ChatBubble : MonoBehaviour
{
    public RectTransform rect;
    [ReadOnly]
    public NPC npc;

    [ReadOnly]
    public bool visible;
    public int visualOverride;

    public Image bubble;
    public List<GameObject> visuals;
    public List<Color> colors;

    public float cullDistance;
    /// <summary>
    /// Raised in Awake and lowered in OnDestroy.
    /// </summary>
    public static int chatBubbleIndex = 0;
    public int myChatBubbleIndex;

    public bool tweening = false;
    public void Awake()
    {
        // The listener is removed in OnDestroy, so the static event does not call a destroyed
        // bubble.
        Dialogue.OnDialogueStarted.AddListener(OnDialogueStarted);
        myChatBubbleIndex = chatBubbleIndex;
        chatBubbleIndex++;
    }

    public void OnDestroy()
    {
        Dialogue.OnDialogueStarted.RemoveListener(OnDialogueStarted);
        chatBubbleIndex--;
    }

    public void OnDialogueStarted()
    {
        Close();
    }
    public void UpdateVisibility()
    {
    }
    public void Open()
    {
        // Open and Close are both guarded by visible, so the NPC's callbacks run once for each
        // change of state.
        if(visible)
            return;

        npc.OnChatBubble();

        visible = true;
    }

    // Closes the bubble once the delay has passed
    public System.Collections.IEnumerator ClearDialogueRoutine(float delay)
    {
        // Must be started as a coroutine; it closes the bubble only if it is still visible when
        // the wait ends.
        yield return new WaitForSeconds(delay);
        Close();
    }
    public void Close()
    {
        if(visible == false)
            return;

        npc.OffChatBubble();

        visible = false;
    }

    public void EndVisibility()
    {
        for (int i = 0; i < visuals.Count; i++)
        {
            visuals[i].SetActive(false);
        }
    }

    public bool SetRectPosition()
    {
        // The anchor point is 2.25 units up in the NPC's local space, so the NPC's rotation and
        // scale affect it.
        Vector3 targetPosition = npc.transform.TransformPoint(Vector3.up * 2.25f);
        Vector2 offsetTargetPos = RectTransformUtility.WorldToScreenPoint(PauseManager.uiCamera, targetPosition);

        float distance = Vector3.Distance(targetPosition, Player.instance.transform.position);

        // Farther than 15 units from the player, it returns false and leaves the rect where it
        // was.
        if(distance > 15)
            return false;

       rect.anchoredPosition = offsetTargetPos;
       // Scale follows the UI camera's size; for example, a size of 10 gives a scale of 2.
       rect.localScale = PauseManager.uiCamera.orthographicSize  / 5 * Vector3.one;
       return true;
    }
}
