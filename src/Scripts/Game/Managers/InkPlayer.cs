using System.Collections.Generic;
using System.Globalization;

// The story variables the dialogue scripts read and set (what the Ink runtime kept).
public class InkPlayer
{
    public class VariablesState
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string name]
        {
            get
            {
                return values.TryGetValue(name, out object v) ? v : null;
            }
            set
            {
                values[name] = value;
            }
        }
    }

    public class InkStory
    {
        public readonly VariablesState variablesState = new VariablesState();
    }

    public readonly InkStory Story = new InkStory();

    // Sets a variable from its text (a bool, a number, else the text); gives back the value it had
    public void RuntimeVarChange(string name, string value, out object previous)
    {
        previous = Story.variablesState[name];
        if (bool.TryParse(value, out bool b)) Story.variablesState[name] = b;
        else if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) Story.variablesState[name] = i;
        else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) Story.variablesState[name] = f;
        else Story.variablesState[name] = value;
    }
}
