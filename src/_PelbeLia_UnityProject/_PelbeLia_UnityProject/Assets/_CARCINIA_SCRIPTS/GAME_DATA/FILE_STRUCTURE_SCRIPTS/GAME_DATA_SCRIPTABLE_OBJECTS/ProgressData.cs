/*
 * Keeps progress flags in a ScriptableObject asset. Each region has an enum of milestones, a list
 * of ProgressBool subclasses that pair one id with an unlocked flag, and a ReadOnly LT list of
 * that enum's values. NaughtyAttributes inspector buttons keep these lists in order: AssignNames
 * re-reads each id from its stored name and then rewrites the name, CreateLT rebuilds the sorted
 * LT lists, FixLists drops entries whose id is not in them, and ResetArraysToMax appends fresh
 * entries. Callers fetch an entry through the typed indexers, or through the System.Enum indexer
 * that routes by runtime type, and read positions with GetCount, GetIndex and GetProgressIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using NaughtyAttributes;
using System.Linq;

[CreateAssetMenu(menuName = "Game Data/Progress Data")]
public partial class ProgressData : ScriptableObject
{
    /// <summary>
    /// Base flag entry holding a display name and an unlocked state; the id lives in each region
    /// subclass, so GetIDString has to test the concrete type.
    /// </summary>
    [Serializable]
    public class ProgressBool
    {
        /// <summary>
        /// AssignNames passes this string to GetValue to get the id back, so name, not the
        /// serialized id, decides which member an entry ends up with.
        /// </summary>
        public string name;

        /// <summary>
        /// Set to true by the Complete buttons and set back to false by CheckAllProgress.
        /// </summary>
        public bool unlocked;
        /// <summary>
        /// Does nothing here; each region subclass overrides it to copy its id's member name into
        /// name.
        /// </summary>
        public virtual void ChangeName()
        {

        }
        /// <summary>
        /// Builds a region prefix plus the id's number, for example "Shallows_600" for a
        /// ShallowsBool whose id is NephroDefeated.
        /// </summary>
        public string GetIDString()
        {
            // The subclasses are siblings, so at most one of these tests matches. The int cast
            // uses the member's number, not its name, so renumbering an enum member changes every
            // ID string built from it.
            if (this is ShallowsBool sb)
            {
                return "Shallows_" + ((int)sb.id).ToString();
            }
            else if (this is NewCarciniaBool ncb)
            {
                return "NewCarcinia_" + ((int)ncb.id).ToString();
            }
            else if (this is OpenOceanBool oanb)
            {
                return "OpenOcean_" + ((int)oanb.id).ToString();
            }
            else if (this is ExpiredGroveBool eg)
            {
                return "ExpiredGrove_" + ((int)eg.id).ToString();
            }
            else if (this is ScuttleportBool sp)
            {
                return "Scuttleport_" + ((int)sp.id).ToString();
            }
            else if (this is TheUnfathomBool tu)
            {
                return "TheUnfathom_" + ((int)tu.id).ToString();
            }
            else if (this is TheBleachedCityBool tbc)
            {
                return "TheBleachedCity_" + ((int)tbc.id).ToString();
            }
            else if (this is TrashIslandBool ti)
            {
                return "TrashIsland_" + ((int)ti.id).ToString();
            }
            else
            {
                // Only reached by a plain ProgressBool or a subclass not tested above, since
                // neither carries a typed id.
                return "NULL ID";
            }
        }
    }

    /// <summary>
    /// Each region subclass has the same shape. The constructor stores the enum member but leaves
    /// name unset, and ChangeName writes the member's name, so NephroDefeated gives the name
    /// "NephroDefeated".
    /// </summary>
    [System.Serializable]
    public class ShallowsBool : ProgressBool
    {
        public ShallowsProgress id;
        public ShallowsBool(ShallowsProgress e)
        {
            id = e;
        }
        public override void ChangeName()
        {
            name = id.ToString();
        }
    }

    [System.Serializable]
    public class OpenOceanBool : ProgressBool
    {
        public OpenOceanProgress id;
        public OpenOceanBool(OpenOceanProgress e)
        {
            id = e;
        }
        public override void ChangeName()
        {
            name = id.ToString();
        }
    }
    [System.Serializable]
    public class NewCarciniaBool : ProgressBool
    {
        public NewCarciniaProgress id;
        public NewCarciniaBool(NewCarciniaProgress e)
        {
            id = e;
        }
        public override void ChangeName()
        {
            name = id.ToString();
        }
    }
    [System.Serializable]
    public class ExpiredGroveBool : ProgressBool
    {
        public ExpiredGroveProgress id;
        public ExpiredGroveBool(ExpiredGroveProgress e)
        {
            id = e;
        }
        public override void ChangeName()
        {
            name = id.ToString();
        }
    }
    [System.Serializable]
    public class ScuttleportBool : ProgressBool
    {
        public ScuttleportProgress id;
        public ScuttleportBool(ScuttleportProgress e)
        {
            id = e;
        }
        public override void ChangeName()
        {
            name = id.ToString();
        }
    }
    [System.Serializable]
    public class TheUnfathomBool : ProgressBool
    {
        public TheUnfathomProgress id;
        public TheUnfathomBool(TheUnfathomProgress e)
        {
            id = e;
        }
        public override void ChangeName()
        {
            name = id.ToString();
        }
    }
    [System.Serializable]
    public class TheBleachedCityBool : ProgressBool
    {
        public TheBleachedCityProgress id;
        public TheBleachedCityBool(TheBleachedCityProgress e)
        {
            id = e;
        }
        public override void ChangeName()
        {
            name = id.ToString();
        }
    }
    [System.Serializable]
    public class TrashIslandBool : ProgressBool
    {
        public TrashIslandProgress id;
        public TrashIslandBool(TrashIslandProgress e)
        {
            id = e;
        }
        public override void ChangeName()
        {
            name = id.ToString();
        }
    }

    /// <summary>
    /// Each region pairs its entry list with an LT list. CreateLT rebuilds the LT list in ascending
    /// numeric order, FixLists filters entries against it, and GetProgressIndex searches it.
    /// </summary>
    public List<ShallowsBool> shallowsBools;
    /// <summary>
    /// ReadOnly only locks the field in the inspector; CreateLT still replaces the list on every
    /// call.
    /// </summary>
    [ReadOnly] public List<ShallowsProgress> shallowsLT;

    public List<ExpiredGroveBool> expiredGroveBools;
    [ReadOnly] public List<ExpiredGroveProgress> expiredGroveLT;

    public List<OpenOceanBool> openOceanBools;
    [ReadOnly] public List<OpenOceanProgress> openOceanLT;

    public List<NewCarciniaBool> newCarciniaBools;
    [ReadOnly] public List<NewCarciniaProgress> newCarciniaLT;

    public List<ScuttleportBool> scuttleportBools;
    [ReadOnly] public List<ScuttleportProgress> scuttleportLT;

    public List<TheUnfathomBool> theUnfathomBools;
    [ReadOnly] public List<TheUnfathomProgress> theUnfathomLT;

    public List<TheBleachedCityBool> theBleachedCityBools;
    [ReadOnly] public List<TheBleachedCityProgress> theBleachedCityLT;

    public List<TrashIslandBool> trashIslandBools;
    [ReadOnly] public List<TrashIslandProgress> trashIslandLT;

    /// <summary>
    /// AssignNames runs first and CreateLT runs it again before rebuilding, so names and ids agree
    /// before the LT lists are replaced.
    /// </summary>
    [Button]
    public void Init()
    {
        AssignNames();

        CreateLT();

        
    }
    /// <summary>
    /// Only shallowsLT is checked for emptiness, and it stands for all LT lists: if it is empty,
    /// every LT list is rebuilt, otherwise none are.
    /// </summary>
    [Button]
    public void FixLists()
    {
        if (shallowsLT.Count == 0)
        {
            CreateLT();
        }

        // Filters on the id as it is currently stored, before AssignNames re-reads ids from names.
        // For example, if shallowsLT holds 0, 100 and 200, an entry with id 300 is dropped here.
        shallowsBools = shallowsBools.Where(b => shallowsLT.Contains(b.id)).ToList(); // Remove nonexistings
        expiredGroveBools = expiredGroveBools.Where(b => expiredGroveLT.Contains(b.id)).ToList(); // Remove nonexistings
        openOceanBools = openOceanBools.Where(b => openOceanLT.Contains(b.id)).ToList(); // Remove nonexistings
        newCarciniaBools = newCarciniaBools.Where(b => newCarciniaLT.Contains(b.id)).ToList(); // Remove nonexistings
        scuttleportBools = scuttleportBools.Where(b => scuttleportLT.Contains(b.id)).ToList(); // Remove nonexistings
        theUnfathomBools = theUnfathomBools.Where(b => theUnfathomLT.Contains(b.id)).ToList(); // Remove nonexistings
        theBleachedCityBools = theBleachedCityBools.Where(b => theBleachedCityLT.Contains(b.id)).ToList(); // Remove nonexistings

        // Names are synced last, so the entries that survive show their member names.
        AssignNames();
    }

    /// <summary>
    /// Unity calls this when the asset is enabled or loaded. It returns at once, so nothing is
    /// renamed or rebuilt on load; that happens only through the inspector buttons or explicit
    /// calls.
    /// </summary>
    public void OnEnable()
    {
        return;
    }

    /// <summary>
    /// ProgressBool does not override Equals, so Distinct compares references. Only an entry that
    /// appears twice as the same object is dropped; two separate entries with the same id both
    /// stay, as ResetArraysToMax can produce.
    /// </summary>
    [Button]
    public void RemoveDuplicatesFromList()
    {
        shallowsBools = shallowsBools.Distinct().ToList();
        expiredGroveBools = expiredGroveBools.Distinct().ToList(); // Remove duplicates
        openOceanBools = openOceanBools.Distinct().ToList(); // Remove duplicates
        newCarciniaBools = newCarciniaBools.Distinct().ToList(); // Remove duplicates
        scuttleportBools = scuttleportBools.Distinct().ToList(); // Remove duplicates
        theUnfathomBools = theUnfathomBools.Distinct().ToList(); // Remove duplicates
        theBleachedCityBools = theBleachedCityBools.Distinct().ToList(); // Remove duplicates

        // After deduplication, names are re-synced and CreateLT rebuilds the LT lists, running
        // AssignNames once more.
        AssignNames();

        CreateLT();
    }

    /// <summary>
    /// Each as-cast yields null when old is a different subclass, so the chain moves on until a
    /// list holds old by reference. That list loses the first matching entry and the method
    /// returns; if no list holds it, nothing changes.
    /// </summary>
    public void RemoveBool(ProgressBool old, List<ProgressBool> boolList)
    {
        if (shallowsBools.Contains(old as ShallowsBool))
        {
            shallowsBools.Remove(old as ShallowsBool);
            return;
        }
        if(openOceanBools.Contains(old as OpenOceanBool))
        {
            openOceanBools.Remove(old as OpenOceanBool);
            return;
        }
        if (newCarciniaBools.Contains(old as NewCarciniaBool))
        {
            newCarciniaBools.Remove(old as NewCarciniaBool);
            return;
        }
        if (expiredGroveBools.Contains(old as ExpiredGroveBool))
        {
            expiredGroveBools.Remove(old as ExpiredGroveBool);
            return;
        }
        if (scuttleportBools.Contains(old as ScuttleportBool))
        {
            scuttleportBools.Remove(old as ScuttleportBool);
            return;
        }
        if (theUnfathomBools.Contains(old as TheUnfathomBool))
        {
            theUnfathomBools.Remove(old as TheUnfathomBool);
            return;
        }
        if (theBleachedCityBools.Contains(old as TheBleachedCityBool))
        {
            theBleachedCityBools.Remove(old as TheBleachedCityBool);
            return;
        }
        if (trashIslandBools.Contains(old as TrashIslandBool))
        {
            trashIslandBools.Remove(old as TrashIslandBool);
            return;
        }
    }
    /// <summary>
    /// Only runs Init, which renames entries and rebuilds the LT lists; it creates no entries
    /// itself.
    /// </summary>
    [Button]
    public void AddNewBools()
    {
        Init();
    }
    [Button]
    public void DetectOldBools()
    {
    }

    /// <summary>
    /// Routes by the exact runtime type of e to the typed indexer for that enum. A null e throws at
    /// GetType before any branch is tested.
    /// </summary>
    public ProgressBool this[System.Enum e]
    {
        get
        {
            if (e.GetType() == typeof(ShallowsProgress))
            {
                return this[(ShallowsProgress)e];
            }
            else if (e.GetType() == typeof(ExpiredGroveProgress))
            {
                return this[(ExpiredGroveProgress)e];
            }
            else if (e.GetType() == typeof(OpenOceanProgress))
            {
                return this[(OpenOceanProgress)e];
            }
            else if (e.GetType() == typeof(NewCarciniaProgress))
            {
                return this[(NewCarciniaProgress)e];
            }
            else if (e.GetType() == typeof(ScuttleportProgress))
            {
                return this[(ScuttleportProgress)e];
            }
            else if (e.GetType() == typeof(TheUnfathomProgress))
            {
                return this[(TheUnfathomProgress)e];
            }
            else if (e.GetType() == typeof(TheBleachedCityProgress))
            {
                return this[(TheBleachedCityProgress)e];
            }
            else if (e.GetType() == typeof(TrashIslandProgress))
            {
                return this[(TrashIslandProgress)e];
            }
            else
            {
                // An enum type outside the eight region types is logged and returns null, so
                // callers must handle a null result.
                Debug.LogError("NULL ENUM + " + e);
                return null;
            }
        }
    }
    /// <summary>
    /// Each typed lookup returns the first entry with that id. First throws
    /// InvalidOperationException when no entry has it (for example after FixLists removed it), and
    /// with duplicate ids only the earlier entry is ever returned.
    /// </summary>
    public ProgressBool this[ShallowsProgress e] { get { return shallowsBools.First(x => x.id == e); } }
    public ProgressBool this[ScuttleportProgress e] { get { return scuttleportBools.First(x => x.id == e); } }
    public ProgressBool this[ExpiredGroveProgress e] { get { return expiredGroveBools.First(x => x.id == e); } }
    public ProgressBool this[OpenOceanProgress e] { get { return openOceanBools.First(x => x.id == e); } }
    public ProgressBool this[NewCarciniaProgress e] { get { return newCarciniaBools.First(x => x.id == e); } }
    public ProgressBool this[TheUnfathomProgress e] { get { return theUnfathomBools.First(x => x.id == e); } }
    public ProgressBool this[TrashIslandProgress e] { get { return trashIslandBools.First(x => x.id == e); } }
    public ProgressBool this[TheBleachedCityProgress e] { get { return theBleachedCityBools.First(x => x.id == e); } }
    /// <summary>
    /// Despite its name it only clears unlocked, setting it to false on every entry of the seven
    /// lists looped below.
    /// </summary>
    public void CheckAllProgress()
    {
        foreach(var e in shallowsBools)
        {
            e.unlocked = false;
        }
        foreach (var e in newCarciniaBools)
        {
            e.unlocked = false;
        }
        foreach (var e in openOceanBools)
        {
            e.unlocked = false;
        }
        foreach (var e in expiredGroveBools)
        {
            e.unlocked = false;
        }
        foreach (var e in scuttleportBools)
        {
            e.unlocked = false;
        }
        foreach (var e in theUnfathomBools)
        {
            e.unlocked = false;
        }
        foreach (var e in theBleachedCityBools)
        {
            e.unlocked = false;
        }
    }
    /// <summary>
    /// Runs AssignNames first, then replaces each LT list with the values from getIntFromList
    /// sorted ascending and cast back to the enum.
    /// </summary>
    public void CreateLT()
    {
        AssignNames();

        shallowsLT = new List<ShallowsProgress>();
        // Sorting is by number, not by declaration order: SawLevelUpTutorial (550) is declared
        // before GotFirstShell (500), yet lands after it in shallowsLT.
        List<int> intEnumShallows = getIntFromList<ShallowsProgress>();
        intEnumShallows.Sort();
        foreach (int s in intEnumShallows)
        {
            shallowsLT.Add((ShallowsProgress)s);
        }

        expiredGroveLT = new List<ExpiredGroveProgress>();
        List<int> intEnumExpiredGrove = getIntFromList<ExpiredGroveProgress>();
        intEnumExpiredGrove.Sort();
        foreach (int s in intEnumExpiredGrove)
        {
            expiredGroveLT.Add((ExpiredGroveProgress)s);
        }

        openOceanLT = new List<OpenOceanProgress>();
        List<int> intEnumOpenOcean = getIntFromList<OpenOceanProgress>();
        intEnumOpenOcean.Sort();
        foreach (int s in intEnumOpenOcean)
        {
            openOceanLT.Add((OpenOceanProgress)s);
        }

        newCarciniaLT = new List<NewCarciniaProgress>();
        List<int> intEnumNewCarcinia = getIntFromList<NewCarciniaProgress>();
        intEnumNewCarcinia.Sort();
        foreach (int s in intEnumNewCarcinia)
        {
            newCarciniaLT.Add((NewCarciniaProgress)s);
        }

        scuttleportLT = new List<ScuttleportProgress>();
        List<int> intEnumScuttleport = getIntFromList<ScuttleportProgress>();
        intEnumScuttleport.Sort();
        foreach (int s in intEnumScuttleport)
        {
            scuttleportLT.Add((ScuttleportProgress)s);
        }
        
        theUnfathomLT = new List<TheUnfathomProgress>();
        List<int> intEnumTheUnfathom = getIntFromList<TheUnfathomProgress>();
        intEnumTheUnfathom.Sort();
        foreach (int s in intEnumTheUnfathom)
        {
            theUnfathomLT.Add((TheUnfathomProgress)s);
        }

        theBleachedCityLT = new List<TheBleachedCityProgress>();
        List<int> intEnumTheBleachedCity = getIntFromList<TheBleachedCityProgress>();
        intEnumTheBleachedCity.Sort();
        foreach (int s in intEnumTheBleachedCity)
        {
            theBleachedCityLT.Add((TheBleachedCityProgress)s);
        }

        trashIslandLT = new List<TrashIslandProgress>();
        List<int> intEnumTrashIsland = getIntFromList<TrashIslandProgress>();
        intEnumTrashIsland.Sort();
        foreach (int s in intEnumTrashIsland)
        {
            trashIslandLT.Add((TrashIslandProgress)s);
        }
    }

    /// <summary>
    /// Counts the values getIntFromList returns for the matching enum type. Any other type leaves
    /// the empty starting list, so the result is 0 rather than an error.
    /// </summary>
    public int GetCount(Type e)
    {
        List<int> intEnum = new List<int>();
        if (e == typeof(ScuttleportProgress))
        {
            intEnum = getIntFromList<ScuttleportProgress>();
        }
        if (e == typeof(ShallowsProgress))
        {
            intEnum = getIntFromList<ShallowsProgress>();
        }
        if (e == typeof(NewCarciniaProgress))
        {
            intEnum = getIntFromList<NewCarciniaProgress>();
        }
        if (e == typeof(OpenOceanProgress))
        {
            intEnum = getIntFromList<OpenOceanProgress>();
        }
        if (e == typeof(ExpiredGroveProgress))
        {
            intEnum = getIntFromList<ExpiredGroveProgress>();
        }
        if (e == typeof(TheUnfathomProgress))
        {
            intEnum = getIntFromList<TheUnfathomProgress>();
        }
        if (e == typeof(TheBleachedCityProgress))
        {
            intEnum = getIntFromList<TheBleachedCityProgress>();
        }
        if (e == typeof(TrashIslandProgress))
        {
            intEnum = getIntFromList<TrashIslandProgress>();
        }
        return intEnum.Count;
       
    }
    /// <summary>
    /// Picks the value list by the runtime enum type and returns the position of e's number within
    /// it. The position follows getIntFromList's order, not the sorted order GetProgressIndex uses.
    /// </summary>
    public int GetIndex(System.Enum e)
    {
        List<int> intEnum = new List<int>();
        if (e is ScuttleportProgress)
        {
            intEnum = getIntFromList<ScuttleportProgress>();
        }
        if (e is ShallowsProgress)
        {
            intEnum = getIntFromList<ShallowsProgress>();
        }
        if (e is NewCarciniaProgress)
        {
            intEnum = getIntFromList<NewCarciniaProgress>();
        }
        if (e is OpenOceanProgress)
        {
            intEnum = getIntFromList<OpenOceanProgress>();
        }
        if (e is ExpiredGroveProgress)
        {
            intEnum = getIntFromList<ExpiredGroveProgress>();
        }
        if (e is TheUnfathomProgress)
        {
            intEnum = getIntFromList<TheUnfathomProgress>();
        }
        if (e is TheBleachedCityProgress)
        {
            intEnum = getIntFromList<TheBleachedCityProgress>();
        }
        if (e is TrashIslandProgress)
        {
            intEnum = getIntFromList<TrashIslandProgress>();
        }
        // IndexOf gives -1 when the number is missing or when e's type matched none of the checks
        // above.
        var s = intEnum.IndexOf(Convert.ToInt32(e));
        return s;
    }
    /// <summary>
    /// Searches the sorted shallowsLT by number, so the result depends on CreateLT having run. An
    /// empty or stale list gives -1 or an old position. The overloads below do the same for their
    /// own LT lists.
    /// </summary>
    public int GetProgressIndex(ShallowsProgress choice)
    {
        int s = shallowsLT.FindIndex(e => (int)e == Convert.ToInt32(choice));
        return s;

    }
    public int GetProgressIndex(ExpiredGroveProgress choice)
    {
        int s = expiredGroveLT.FindIndex(e => (int)e == Convert.ToInt32(choice));
        return s;

    }
    public int GetProgressIndex(OpenOceanProgress choice)
    {
        int s = openOceanLT.FindIndex(e => (int)e == Convert.ToInt32(choice));
        return s;

    }
    public int GetProgressIndex(NewCarciniaProgress choice)
    {
        int s = newCarciniaLT.FindIndex(e => (int)e == Convert.ToInt32(choice));
        return s;

    }
    public int GetProgressIndex(ScuttleportProgress choice)
    {
        int s = scuttleportLT.FindIndex(e => (int)e == Convert.ToInt32(choice));
        return s;

    }
    public int GetProgressIndex(TheUnfathomProgress choice)
    {
        int s = theUnfathomLT.FindIndex(e => (int)e == Convert.ToInt32(choice));
        return s;

    }
    public int GetProgressIndex(TheBleachedCityProgress choice)
    {
        int s = theBleachedCityLT.FindIndex(e => (int)e == Convert.ToInt32(choice));
        return s;

    }
    public int GetProgressIndex(TrashIslandProgress choice)
    {
        int s = trashIslandLT.FindIndex(e => (int)e == Convert.ToInt32(choice));
        return s;

    }

    /// <summary>
    /// For each entry in the seven lists below, the id is replaced with GetValue's result for the
    /// stored name, and then ChangeName writes the name back from that id, so afterwards name and
    /// id always agree.
    /// </summary>
    [Button]
    public void AssignNames()
    {
        foreach (var b in shallowsBools)
        {
            // The id must be set before ChangeName, because ChangeName builds name from id;
            // reversing the two would overwrite the stored name with the old id.
            b.id = GetValue<ShallowsProgress>(b.name);
            b.ChangeName();
        }
        foreach (var b in expiredGroveBools)
        {
            b.id = GetValue<ExpiredGroveProgress>(b.name);
            b.ChangeName();
        }
        foreach (var b in openOceanBools)
        {
            b.id = GetValue<OpenOceanProgress>(b.name);
            b.ChangeName();
        }
        foreach (var b in newCarciniaBools)
        {
            b.id = GetValue<NewCarciniaProgress>(b.name);
            b.ChangeName();
        }
        foreach (var b in scuttleportBools)
        {
            b.id = GetValue<ScuttleportProgress>(b.name);
            b.ChangeName();
        }
        foreach (var b in theUnfathomBools)
        {
            b.id = GetValue<TheUnfathomProgress>(b.name);
            b.ChangeName();
        }
        foreach (var b in theBleachedCityBools)
        {
            b.id = GetValue<TheBleachedCityProgress>(b.name);
            b.ChangeName();
        }
    }

    /// <summary>
    /// Appends a new entry for every value getIntFromList returns, for seven lists, without
    /// clearing what is there. Running it on filled lists therefore doubles ids with separate
    /// objects that RemoveDuplicatesFromList will not remove.
    /// </summary>
    [Button("Debug: Reset Arrays")]
    public void ResetArraysToMax()
    {
        foreach (var e in getIntFromList<ShallowsProgress>())
        {
            // New entries start with unlocked false and no name until ChangeName or AssignNames
            // sets one.
            ShallowsBool add = new ShallowsBool((ShallowsProgress)e) { };

            shallowsBools.Add(add);
        }
        foreach (var e in getIntFromList<OpenOceanProgress>())
        {
            OpenOceanBool add = new OpenOceanBool((OpenOceanProgress)e) { };
            openOceanBools.Add(add);
        }
        foreach (var e in getIntFromList<NewCarciniaProgress>())
        {
            NewCarciniaBool add = new NewCarciniaBool((NewCarciniaProgress)e) { };
            newCarciniaBools.Add(add);
        }
        foreach (var e in getIntFromList<ExpiredGroveProgress>())
        {
            ExpiredGroveBool add = new ExpiredGroveBool((ExpiredGroveProgress)e) { };

            expiredGroveBools.Add(add);
        }
        foreach (var e in getIntFromList<ScuttleportProgress>())
        {
            ScuttleportBool add = new ScuttleportBool((ScuttleportProgress)e);
       
            scuttleportBools.Add(add);
            
        }
        foreach (var e in getIntFromList<TheUnfathomProgress>())
        {
            TheUnfathomBool add = new TheUnfathomBool((TheUnfathomProgress)e);
            
            theUnfathomBools.Add(add);
            
        }
        foreach (var e in getIntFromList<TheBleachedCityProgress>())
        {
            TheBleachedCityBool add = new TheBleachedCityBool((TheBleachedCityProgress)e);
            theBleachedCityBools.Add(add);
        }
    }


    /// <summary>
    /// Debug button that marks every entry of shallowsBools unlocked. The buttons below each do the
    /// same for one other list.
    /// </summary>
    [Button]
    public void CompleteShallows()
    {
        foreach (var e in shallowsBools)
        {
            e.unlocked = true;
        }
    }
    [Button]
    public void CompleteNC()
    {
        foreach (var e in newCarciniaBools)
        {
            e.unlocked = true;
        }
    }
    [Button]
    public void CompleteTheGrove()
    {
        foreach (var e in expiredGroveBools)
        {
            e.unlocked = true;
        }
    }

    [Button]
    public void CompleteScuttleport()
    {
        foreach (var e in scuttleportBools)
        {
            e.unlocked = true;
        }
    }

    [Button]
    public void CompleteOpenOcean()
    {
        foreach (var e in openOceanBools)
        {
            e.unlocked = true;
        }
    }

    [Button]
    public void CompleteUnfathom()
    {
        foreach (var e in theUnfathomBools)
        {
            e.unlocked = true;
        }
    }

    [Button]
    public void CompleteBleachedCity()
    {
        foreach (var e in theBleachedCityBools)
        {
            e.unlocked = true;
        }
    }

    /// <summary>
    /// Milestone ids for the Shallows. The numbers are not in declaration order, and they drive
    /// both LT sort order and GetIDString, so changing a number moves the entry and changes its ID
    /// string.
    /// </summary>
    public enum ShallowsProgress
    {
        NotSelected = 0,
        SawIntroCutscene = 100,   
        FinishedLoanSharkSequence = 200,
        CrossedThreshold = 300,
        RangoonChase = 325,
        TookDamage = 350,
        EnteredShallows = 400,
        /// <summary>
        /// Numbered above GotFirstShell (500) though declared before it, so sorted lists place it
        /// after GotFirstShell.
        /// </summary>
        SawLevelUpTutorial = 550,
        GotFirstShell = 500,
        NephroSeen = 590,
        NephroDefeated = 600,
        FrontGateOpened = 700,
        GotStringQuest = 800,
        JumpedOnPipe = 850,
        PipeNettingShortcut1 = 870,
        PipeNettingShortcut2 = 880,
        MoonCavesNettingShortcut = 890,

        TalkedToMoonsnail = 900,
        KilledMoonCavesGhostCrab = 920,

        UnlockedUmamiShop = 950,
        PearlPickedUp = 1000,
        EnteredFallenSlacktide = 1050,
        JuiceDoorOpen = 1100,
        TowerNettingShortcut = 1150,
        BigDoorOpen = 1200,
        LobsterWallPermaBroken = 1300,

        DuchessSeen = 1390,
        DuchessDefeated = 1400,
        GardenDoorOpen = 1450,

        RoyalSplitterSeen = 1490,
        RoyalSplitterDefeated = 1500,

        BottleBrusierSeen = 1590,
        BottleBrusierDefeated = 1600,
        /// <summary>
        /// Numbered below NotSelected, so if it is among the values in shallowsLT it sorts first.
        /// </summary>
        None = -1

    }
    /// <summary>
    /// Milestone ids for the Expired Grove; as elsewhere, the number, not the position, is used for
    /// sorting and for ID strings.
    /// </summary>
    public enum ExpiredGroveProgress
    {
        NotSelected = 0,
        EnteredGrove = 10,

        OilDrumShortcutNetting1 = 50,
        OilDrumShortcutNetting2 = 75,
        ReachedRainbowRiver = 80,
        HasDroppedBridge = 100,

        HeikeaSeen = 140,
        HeikeaDefeated = 150,

        CaveShortcut = 175,
        GateHasOpened = 200,
        SniperDefeated = 250,
        TopodaSeen = 290,
        TopodaDefeated = 300,
        /// <summary>
        /// Sits numerically just after TopodaDefeated (300), so in expiredGroveLT it falls between
        /// that and UnlockedTechniqueShop (400).
        /// </summary>
        TopodaReset = 305,
        UnlockedTechniqueShop = 400,
        ScuttleportShortcutTo = 500,
        ScuttleportShortcutFrom = 600,

        LichenthropeSeen = 690,
        LichenthropeDefeated = 700,

        OilDrumBrusierSeen = 790,
        OilDrumBrusierDefeated = 800,
    }
    /// <summary>
    /// Milestone ids for New Carcinia. TradeRouteShortcut (5) sorts ahead of EnteredNewCarcinia
    /// (10) because it has the lower number.
    /// </summary>
    public enum NewCarciniaProgress
    {
        NotSelected = 0,

        TradeRouteShortcut = 5,
        EnteredNewCarcinia = 10,
        VisitedAllShops = 100,
        SeenGarbageDayScene = 200,
        BrokeCoolCrystal = 225,

        GotAnyMap = 250,
        GotExpiredGroveMap = 300,
        PlacedExpiredGroveMap = 310,
        GotFlotsamValeMap = 400,
        PlacedFlotsamValeMap = 410,
        GotPagurusMap = 500,
        PlacedPagurusMap = 510,
        LeftCitySincePlacingMap = 520,

        CompletedMap = 600,

    }

    /// <summary>
    /// Milestone ids for the Open Ocean; its ID strings are built as "OpenOcean_" plus these
    /// numbers, for example "OpenOcean_400" for PagurusDefeated.
    /// </summary>
    public enum OpenOceanProgress
    {
        NotSelected = 0,

        EnteredOpenOcean = 10,

        CenterVistaNettingShortcut = 20,
        GarbagePlateauNettingShortcut = 30,
        AnchorCaveNettingShortcut = 40,
        BroomCliffsNettingShortcut1 = 50,
        BroomCliffsNettingShortcut2 = 55,
        CoralOutcroppingNettingShortcut = 60,
        CoralOutcroppingEelectrocute = 70,
        AnchorCaveEelectrocute = 80,
        GarbageMagnetEelectrocute = 90,
        GarbagePlateauEelectrocute = 100,
        BroomCliffsEelectrocute = 110,
        GroveEelectrocute = 120,
        DollyAcquired = 290,
        CrabRaveKilled = 300,

        PagurusSeen = 390,
        PagurusDefeated = 400,
    }
    /// <summary>
    /// Milestone ids for Scuttleport, in ascending numeric order as declared, so scuttleportLT
    /// keeps this sequence.
    /// </summary>
    public enum ScuttleportProgress
    {
        NotSelected = 0,
        InkertonFought = 25,
        ConsortiumShortcut = 50,
        LookoutShortcut = 100,
        LowSwampShortcut = 125,
        LowSwampShortcut2 = 130,
        AirPocketShortcut = 135,
        PostBossUpCurrent = 145,
        LookoutCrane = 150,
        BlockerCrane = 175,
        CaveCrane = 200,
        FreedShromp = 210,
        FacilitiesEntrance = 225,
        EnteredFacilities = 250,
        FirstMagnets = 300,
        ReachedFirstMagnetPlatform = 310,
        ReachedSecondMagnetPlatform = 320,
        ReachedThirdMagnetPlatform = 330,
        PlatformShortcutReel = 350,
        ElevatorActivated = 400,
        SurvivorsCraneActivated = 475,
        OfficeShuttersOn = 500,
        TrashReturn = 550,
        ScrubbersOn = 600,

        PropanePlatformDescend = 700,
        RoofShortcut = 750,
        ScaffoldingRaise = 800,

        VoltaiSeen = 840,
        VoltaiDefeated = 850,

        BossShuttersOpen = 900,
        BoatPowered = 1000,
        ReachedPinBarge = 1100,

        ConsortiumSeen = 1190,
        ConsortiumDefeated = 1200,

        RolandSeen = 1290,
        RolandDefeated = 1300,

        RollerBrusierSeen = 1390,
        RollerBrusierDefeated = 1400,

        TwinPistolsSeen = 1490,
        TwinPistolsDefeated = 1500,

    }
    /// <summary>
    /// Milestone ids for The Unfathom. This is the enum handled by the TheUnfathomBool lookups, not
    /// by the Open Ocean ones.
    /// </summary>
    public enum TheUnfathomProgress
    {
        NotSelected = 0,
        SawDeepIntroScene = 5,
        ConfirmedTreasureEmpty = 10,
        NemmaSavedKril = 25,
        ReachedPinBarge = 40,
        ShockDoor1 = 50,


        /// <summary>
        /// PetrochSeen (59) and PetrochDefeated (69) fall between ShockDoor1 (50) and
        /// ActivatedPetrochShell (75) in sorted order.
        /// </summary>
        PetrochSeen = 59,
        PetrochDefeated = 69,
        ActivatedPetrochShell = 75,

        GlowstickA = 100,
        GlowstickB = 200,
        ShockDoor2 = 250,
        GlowstickC = 300,
        ShortcutDoor1 = 350,
        GlowstickD = 400,
        GlowstickE = 500,
        GlowstickF = 600,
        GlowstickG = 700,
        GlowstickH = 800,
        GlowstickI = 900,
        ShortcutDoor2 = 950,
        GlowstickJ = 1000,
        GlowstickK = 1100,
        ShockDoor3 = 1150,
        GlowstickL = 1200,
        GlowstickM = 1300,
        GlowstickN = 1400,
        GlowstickO = 1500,
        GlowstickP = 1600,
        GlowstickQ = 1700,
        GlowstickR = 1800,
        GlowstickS = 1900,
        GlowstickT = 2000,
        GlowstickU = 2100,
        ShortcutDoor3 = 2150,
        GlowstickV = 2200,
        GlowstickW = 2300,
        GlowstickX = 2400,
        GlowstickY = 2500,
        GlowstickZ = 2600,
        ShockDoor4 = 2700,
        ShockDoor5 = 2800,
        ShockDoor6 = 2900,

        ShortcutReel1 = 2950,
        ShortcutReel2 = 2975,

        InkertonSeen = 2990,
        InkertonDefeated = 3000,

    }

    /// <summary>
    /// Milestone ids for The Bleached City, used by theBleachedCityBools and theBleachedCityLT.
    /// </summary>
    public enum TheBleachedCityProgress
    {
        NotSelected = 0,
        SpokeToKonche = 50,
        ElevatorDescent = 100,
        EnteredBleachedCopse = 110,
        ShortcutStart = 125,
        ShortcutIsland = 150,
        ShortcutGate = 160,
        FrontGate1 = 165,
        FrontGate2 = 180,
        FrontGate3 = 190,
        SawChitanScene = 195,
        LayerCakeFragment = 200,
        ShortcutNetting = 250,
        ShortcutNetting2 = 275,
        ShortcutNetting3 = 285,
        ChainedPillars = 300,
        SecretElevator = 325,
        ShortcutWallFragment = 350,
        PillarElevator = 400,
        ShortcutBridge = 450,
        BounceFragment = 500,
        HermitHomeTimer = 525,

        BleachedKingSeen = 540,
        BleachedKingKilled = 550,

        PrayaDubiaSeen = 590,
        PrayaDubiaKilled = 600,

        BleachedKingFakeSeen = 690,
        BleachedKingFakeKilled = 700,

        PrayaDubiaPhase2Seen = 790,
        PrayaDubiaPhase2Killed = 800,

        FirthTookWhorl = 900,
    }

    /// <summary>
    /// Milestone ids for Trash Island, used by trashIslandBools and trashIslandLT; GetIDString
    /// builds them as "TrashIsland_" plus the number, for example "TrashIsland_100".
    /// </summary>
    public enum TrashIslandProgress
    {
        NotSelected = 0,
        PointOfNoReturnActive = 50,
        FirthSeen = 90,
        FirthDefeated = 100,
        EnteredTheVoid = 200
    }
}
