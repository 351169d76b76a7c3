/*
 * Sets global audio parameters while the player is inside a trigger and can put them back
 * afterwards. Entering writes each parametersToSet value. Exiting restores each entry's
 * originalValue when resetOnExit is on and then writes the parametersToSetOnExit values, so those
 * win for any parameter named in both lists. Destroying the zone runs the same clean-up according
 * to whether the player is still inside.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class AudioParameterZone : TriggerZone
{
    [System.Serializable]
    public class ParameterZoneEntry
    {
        public string parameterName = "Param";
        public float parameterValue;
        /// <summary>
        /// An auto-property, so Unity does not serialize it; it only holds values at runtime.
        /// </summary>
        public float originalValue
        {
            get;
            set;
        }
    }
    public List<ParameterZoneEntry> parametersToSet;
    public bool resetOnExit;
    public List<ParameterZoneEntry> parametersToSetOnExit;

    public void Awake()
    {
        InitializeParams();
    }

    public void OnTriggerStay(Collider coll)
    {
        // Checking on stay instead of enter lets a player whose model was hidden at the boundary
        // be entered once the model shows.
        if (Player.instance.collider == coll && Player.instance.model.activeSelf && !inZone)
        {
            EnterZone();
        }
    }

    public override void EnterZone()
    {
        // With no entries the zone never marks itself entered or calls the base.
        if (parametersToSet.Count == 0)
        {
            return;
        }
        InitializeParams();
        for (int i = 0; i < parametersToSet.Count; i++)
        {
            AudioManager.SetParameter(parametersToSet[i].parameterName, parametersToSet[i].parameterValue);
        }
        inZone = true;
        base.EnterZone();
    }

    public override void ExitZone()
    {
        // An empty parametersToSet list also skips the on-exit values.
        if (parametersToSet.Count == 0)
        {
            return;
        }
        if (resetOnExit)
        {
            InitializeParams();
            for (int i = 0; i < parametersToSet.Count; i++)
            {
                AudioManager.SetParameter(parametersToSet[i].parameterName, parametersToSet[i].originalValue);
            }
        }
        if (parametersToSetOnExit.Count > 0)
        {
            for (int i = 0; i < parametersToSetOnExit.Count; i++)
            {
                AudioManager.SetParameter(parametersToSetOnExit[i].parameterName, parametersToSetOnExit[i].parameterValue);
            }
        }
        inZone = false;
        base.ExitZone();
    }

    public void OnDestroy()
    {
        TryResetParams();
    }

    public void TryResetParams()
    {
        if (resetOnExit && inZone)
        {
            InitializeParams();
            for (int i = 0; i < parametersToSet.Count; i++)
            {
                AudioManager.SetParameter(parametersToSet[i].parameterName, parametersToSet[i].originalValue);
            }
        }
        if (parametersToSetOnExit.Count > 0 && !inZone)
        {
            for (int i = 0; i < parametersToSetOnExit.Count; i++)
            {
                AudioManager.SetParameter(parametersToSetOnExit[i].parameterName, parametersToSetOnExit[i].parameterValue);
            }
        }
    }
}
