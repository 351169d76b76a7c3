using System;
using UnityEngine;

// A yes/no prompt that shows a cost: yes takes its offer, a purchase (onYes) or, once all is bought, a pin (onTakePin).
public class Menu_Confirmation : YesNoMenuWindow {
    public GameObject costToggle;
    public event Action<Menu_Confirmation> onYes, onTakePin;

    public override void Awake() {
        base.Awake();
        OnComplete += w => {
            if (!choice) return;
            onYes?.Invoke(this);
            onTakePin?.Invoke(this);
        };
    }
}
