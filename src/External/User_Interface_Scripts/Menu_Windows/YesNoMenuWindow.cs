using System;

// Asks a yes/no question: its buttons answer, OnComplete hears the answer (choice), then it closes.
public class YesNoMenuWindow : MenuWindow {
    public ButtonFlag Yes, No;
    public bool choice;
    public event Action<YesNoMenuWindow> OnComplete;
    // The question's title and body, and the answers' labels
    public TMPro.TextMeshProUGUI headerLabel, middleLabel;

    public string header
    {
        set
        {
            headerLabel.text = value;
        }
    }

    public string middleText
    {
        set
        {
            middleLabel.text = value;
        }
    }

    public string yesText
    {
        set
        {
            Yes.label.text = value;
        }
    }

    public string noText
    {
        set
        {
            No.label.text = value;
        }
    }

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
