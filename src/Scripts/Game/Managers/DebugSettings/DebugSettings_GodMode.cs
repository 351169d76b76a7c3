/*
 * Stores selectable god-mode profiles for debugging. godModes holds the profiles and
 * currentGodMode indexes them. SetGodMode puts the profile at that index into godMode, which
 * callers query through GetBool. CycleGodMode advances the index, wrapping around, before calling
 * SetGodMode.
 */
using UnityEngine;
using NaughtyAttributes;

public class DebugSettings_GodMode : ScriptableObject
{
	public static DebugSettings_GodMode _g;

	[System.Serializable]
	public class GodMode
	{
		public string name;

		public float gravity = 22;

		public bool modifyDamageDealt = false;
		public float damage = 25;

		public bool airJump = false;
		public bool spamJump = false;

		public bool freeUmami = false;
		public bool freeGlide = false;
		public bool freeCost = false;
		public bool grappleAny = false;
		public bool freeFishing = false;

		public bool cannotBeHit = false;
		public bool cannotBeDamaged = false;

		public bool modifySpeed = false;
		public float walkAccRate = 20;
		public float springAccRate = 30;

		public bool GetBool(GodModeBool choice)
		{
			switch (choice)
			{
				default:
					// Enum values without a case here log a warning, with the static godmode
					// instance as context, and read as off.
					Debug.LogWarning("Following Godmode boolean not defined in file. Debugsettings_GodMode.cs has enum" + choice, godmode);
					return false;
				case GodModeBool.FreeCost: return freeCost;
				case GodModeBool.FreeShroom: return freeUmami;
				case GodModeBool.FreeGlide: return freeGlide;
				case GodModeBool.AnchorAnywhere: return grappleAny;
				case GodModeBool.FreeHook: return freeFishing;
				case GodModeBool.UnDamagable: return cannotBeDamaged;
				case GodModeBool.UnTargetable: return cannotBeHit;
				case GodModeBool.AirJump: return airJump;
				case GodModeBool.SpamJump: return spamJump;
				case GodModeBool.DamagePull: return modifyDamageDealt;
				case GodModeBool.SpeedPull: return modifySpeed;
				// These three choices are recognised but always read as off.
				case GodModeBool.InfEarth: return false;
				case GodModeBool.InfCost: return false;
				case GodModeBool.InfShroom: return false;

			}
		}
	}
	public static DebugSettings_GodMode godmode
	{
		get
		{
			return _g;
		}
		set
		{
			_g = value;
		}
	}

	public GodMode[] godModes;

	public int currentGodMode;

	[ReadOnly] public GodMode godMode;

	[Button()]
	public void CycleGodMode()
	{
		// Wraps to zero past the end: with three profiles, index 2 becomes (2+1)%3 = 0. An empty
		// godModes array makes the modulo divide by zero.
		currentGodMode = (currentGodMode + 1) % godModes.Length;
		SetGodMode();
	}

	public void SetGodMode()
	{
		godMode = godModes[currentGodMode];
	}

	[Button]
	public void AddDefaultGodMode()
	{
		// The new profile takes the field defaults above and is assigned only to godMode, not
		// added to godModes, so the next SetGodMode replaces it.
		godMode = new GodMode();
	}
}
