/*
 * Each field holds a short event name equal to its own field name. The instance field is one
 * shared object carrying these defaults. Because the class is Serializable, a Unity object with an
 * FMODEvents field can store edited copies of the names, and those copies differ from the defaults
 * only where edited. A caller reads a name and hands it on to be played, so the string value, not
 * the field name, selects the event.
 */
using System;

// The names of the game's FMOD events under "event:/", as the AudioManager plays them.
[Serializable]
public class FMODEvents
{
    /// <summary>
    /// Built when the type is first used; it is a plain public static and can be replaced at
    /// runtime.
    /// </summary>
    public static FMODEvents instance = new FMODEvents();

    /// <summary>
    /// A value must match an event's name exactly, so changing a string points the field at another
    /// event, while renaming the field does not.
    /// </summary>
    public string objBreakGlassFlash = "objBreakGlassFlash";
    public string objBreakSandMedium = "objBreakSandMedium";
    public string objBreakSandBig = "objBreakSandBig";
    public string objBreakWood = "objBreakWood";
    public string objBreakSeashell = "objBreakSeashell";
    public string objBreakStyro = "objBreakStyro";
    public string objBreakRusty = "objBreakRusty";
    public string objBreakBones = "objBreakBones";
    public string duchessDamage = "duchessDamage";
    public string amthxRockWallDestroy = "amthxRockWallDestroy";
    public string topodaAggroBanter = "topodaAggroBanter";
    public string topodaFinalStand = "topodaFinalStand";
    public string enterMSSShell = "enterMSSShell";
    public string restInMSS = "restInMSS";
    public string mssActiveLoop = "mssActiveLoop";
    public string finaleMimoseSpawnEruptionExplosion = "finaleMimoseSpawnEruptionExplosion";
    public string shardLoop = "shardLoop";
    public string shellCast = "shellCast";
    public string shellFlash = "shellFlash";
    public string shellEject = "shellEject";
    public string hammerImpact = "hammerImpact";
    public string gemFlash = "gemFlash";
    public string twinkle = "twinkle";
    public string woosh = "woosh";
    public string smokeCast = "smokeCast";
    public string staticCast = "staticCast";
    public string grappleShotImpactQuick = "grappleShotImpactQuick";
    public string playerDirtImpact = "playerDirtImpact";
    public string swordPullImpact1 = "swordPullImpact1";
    public string slimeStep = "slimeStep";
    public string shellEjectStep = "shellEjectStep";
    public string destructiblePickup = "destructiblePickup";
    public string extraFocusTargetDeath = "extraFocusTargetDeath";
    public string scuttleportActivate = "scuttleportActivate";
    public string scuttleportActivateFail = "scuttleportActivateFail";
    public string eelgleamHit = "eelgleamHit";
}
