using System;

// Asks a yes/no question: its buttons answer, OnComplete hears the answer (choice), then it closes.
public class YesNoMenuWindow : MenuWindow {
    public ButtonFlag Yes, No;
    public bool choice;
    public event Action<YesNoMenuWindow> OnComplete;

    public override void Awake() {
        base.Awake();
        Yes.onClick.AddListener(() => Answer(true));
        No.onClick.AddListener(() => Answer(false));
    }

    public void Answer(bool yes) {
        choice = yes;
        OnComplete?.Invoke(this);
        Close();
    }
}
