// Shows or hides a menu button's "new" badge (its child named "Notification").
public static class MenuProtoHandler
{
    public static void TriggerMenuNotification(ButtonFlag button)
    {
        SetNotification(button, true);
    }

    public static void ClearMenuNotification(ButtonFlag button)
    {
        SetNotification(button, false);
    }

    static void SetNotification(ButtonFlag button, bool active)
    {
        var badge = button.transform.Find("Notification");
        if (badge) badge.gameObject.SetActive(active);
    }
}
