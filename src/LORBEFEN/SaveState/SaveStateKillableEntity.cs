using UnityEngine;

public class SaveStateKillableEntity : SaveStateObject
{
    // Flag to kill this entity forever, 
    // or until player overrides progress
    [SerializeField] public bool killPermanently;

    // The entity is gone for good (taken or killed): its saved state is set; where it last stood
    public bool entityInactive
    {
        get
        {
            // Reloads on every read. Any nonzero state counts as inactive.
            LoadFromFile();
            return state != 0;
        }
        set
        {
            // True writes 1 and false writes 0, then saves immediately.
            SaveToFile(value ? 1 : 0);
        }
    }

    public Vector3 position, eulers;
    // The progress goals this entity waits on
    public SaveProgress saveProgress = new SaveProgress();
    [System.Serializable] public class SaveProgress { public ProgressGoal progressIfLessThanEqualsProgressGoal, progressIfEqualsProgressGoal; }
    // Its state was saved already (an autosave marks it done)
    public bool alreadyExecuted { get { return entityInactive; } }

    public void OnAutoSave()
    {
        entityInactive = true;
    }
    
    // Check if a level is already killed, thus whether to load killed flag or not
    public bool killedPreviously
    {
        get
        {
            // Calls the base load directly, because the override below reads this property and
            // would otherwise recurse.
            base.LoadFromFile();
            return state != 0;
        }
    }

    // Flag-specific loading method
    // Checks whether the object has been flagged as an object that will stay dead forever
    [NaughtyAttributes.Button("Force Load")]
    public override void LoadFromFile()
    {
        // killedPreviously has already loaded the state; the second load happens only when the
        // saved state is 0.
        if (killPermanently)
        {
            if (!killedPreviously)
            {
                base.LoadFromFile();
            }
        }
        else
        {
            base.LoadFromFile();
        }
    }
}
