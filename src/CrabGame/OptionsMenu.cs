using System;

// The options window; what listens to option changes hears the changed option's index.
public class OptionsMenu : MenuWindow
{
    public static Action<string> optionsChanged;
}
