public partial class AudioParameterZone
{
    public bool inZone;
    public bool paramsInitialized;

    // Remembers, once, each parameter's value from before the zone changed it
    public void InitializeParams()
    {
        if (paramsInitialized)
            return;
        foreach (ParameterZoneEntry p in parametersToSet)
            p.originalValue = AudioManager.GetParameter(p.parameterName);
        paramsInitialized = true;
    }
}
