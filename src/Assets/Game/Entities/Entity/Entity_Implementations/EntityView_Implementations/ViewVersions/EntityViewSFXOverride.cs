/*
 * Swaps sound event names for per-entity replacements using a serialized list of
 * original/replacement string pairs. It finds and links the sibling EntityView on Awake or from an
 * editor button, and runs in edit mode as well as play mode.
 */
using System;
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.Playables;

[ExecuteAlways]
public class EntityViewSFXOverride : MonoBehaviour
{
	public SFXOverride[] overrides;
	
	[Serializable]
	public class SFXOverride
	{
		public string original;
		public string replacement;
	}
	
	[ValidateInput("viewLinked", "View is not linked!!!")]
	[ReadOnly] public EntityView view;

	public void Awake()
	{
		LinkView();
	}

	/// <summary>
	/// Linear scan where the first matching pair wins; with no match, the input string is returned
	/// unchanged, so callers can always use the result.
	/// </summary>
	public string TryGetReplacement(string original)
	{
		foreach (var j in overrides)
		{
			if (j.original == original) return j.replacement;
		}
		return original;
	}

	public bool viewLinked(EntityView view)
	{
		return view != null;
	}
	
	[Button("Link View", EButtonEnableMode.Editor)]
	public void LinkView()
	{
		view = GetComponent<EntityView>();
	}

}
