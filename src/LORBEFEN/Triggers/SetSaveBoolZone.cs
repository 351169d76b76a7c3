/*
 * A trigger zone that, on entry, sets one progress flag chosen in the inspector to the setUnlocked
 * value. ChoiceEnum pairs a level selector with one progress field per level, and ParseChoice
 * returns the field matching the selector as a boxed Enum for SaveDataMgr.SetProgress.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

public class SetSaveBoolZone : TriggerZone
{
   	/// <summary>
   	/// AllowNesting lets the ShowIf attributes work inside this nested serializable class, so only
   	/// the field matching levelEnum is shown.
   	/// </summary>
   	[Serializable]
	public class ChoiceEnum
	{
		/// <summary>
		/// Members line up with the progress fields below; ParseChoice maps each one to its field,
		/// and a value outside these falls back to ShallowsProgress.None.
		/// </summary>
		public enum ProgressType
		{
			ShallowsProgress,
			GroveProgress,
			OpenOceanProgress,
			NewCarcniaProgress,
			ScuttleportProgress,
			UnfathomProgress,
			TheBleachedCityProgress,
			TrashIslandProgress,
		}

		public ProgressType levelEnum;
	
		[AllowNesting] [ShowIf("levelEnum", ProgressType.ShallowsProgress)]	public ProgressData.ShallowsProgress					shallowsChoice;
		[AllowNesting] [ShowIf("levelEnum", ProgressType.GroveProgress)]		public ProgressData.ExpiredGroveProgress				groveProgress;
		[AllowNesting] [ShowIf("levelEnum", ProgressType.OpenOceanProgress)]	public ProgressData.OpenOceanProgress					openOceanProgress;
		[AllowNesting] [ShowIf("levelEnum", ProgressType.NewCarcniaProgress)] public ProgressData.NewCarciniaProgress				newCarciniaProgress;
		[AllowNesting] [ShowIf("levelEnum", ProgressType.ScuttleportProgress)]public ProgressData.ScuttleportProgress				scuttleportProgress;
		[AllowNesting] [ShowIf("levelEnum", ProgressType.UnfathomProgress)]	public ProgressData.TheUnfathomProgress				unfathomProgress;
		[AllowNesting] [ShowIf("levelEnum", ProgressType.TheBleachedCityProgress)] public ProgressData.TheBleachedCityProgress		theBleachedCityProgress;
		[AllowNesting] [ShowIf("levelEnum", ProgressType.TrashIslandProgress)]public ProgressData.TrashIslandProgress 				trashIslandProgress;

	}

    public ChoiceEnum choice;
    public bool setUnlocked = false;

	/// <summary>
	/// Editor button that prints which value ParseChoice would pick.
	/// </summary>
	[NaughtyAttributes.Button]
    public void TestParse()
	{
		print(ParseChoice(choice));
	}

	/// <summary>
	/// Only the field selected by levelEnum is read; with levelEnum set to GroveProgress,
	/// groveProgress is returned and every other field is ignored.
	/// </summary>
	public Enum ParseChoice(ChoiceEnum choice)
	{	
		if(choice.levelEnum == ChoiceEnum.ProgressType.ShallowsProgress)
		{
			return choice.shallowsChoice;
		}
		
	
		if(choice.levelEnum == ChoiceEnum.ProgressType.GroveProgress)
		{
			return choice.groveProgress;
		}

		if(choice.levelEnum == ChoiceEnum.ProgressType.OpenOceanProgress)
		{
			return choice.openOceanProgress;
		}

	
		if(choice.levelEnum == ChoiceEnum.ProgressType.NewCarcniaProgress)
		{
			return choice.newCarciniaProgress;
		}

		if(choice.levelEnum == ChoiceEnum.ProgressType.ScuttleportProgress)
		{
			return choice.scuttleportProgress;
		}

		if(choice.levelEnum == ChoiceEnum.ProgressType.UnfathomProgress)
		{
			return choice.unfathomProgress;
		}

		if(choice.levelEnum == ChoiceEnum.ProgressType.TheBleachedCityProgress)
		{
			return choice.theBleachedCityProgress;
		}

		if(choice.levelEnum == ChoiceEnum.ProgressType.TrashIslandProgress)
		{
			return choice.trashIslandProgress;
		}

		//just so compiler doesnt bitch
		return ProgressData.ShallowsProgress.None;
	}

	public override void EnterZone()
    {
		SaveDataMgr.SetProgress(ParseChoice(choice), setUnlocked);
    }
}
