using UnityEngine;
using NaughtyAttributes;
using PelbeLia;

public class DebugSettings_Loggers : ScriptableObject
{
	public static DebugSettings_Loggers _s;
	public static string LoggerSymbol = "#AggroDebug";

	[SerializeField, Tooltip("Add the current frame number after the timestamp in every log message.")]
	public bool _prependFrameNumber; 

	[BoxGroup("Loggers")] public Aggro defaultLogger;
	[BoxGroup("Loggers")] public Aggro playerLogger;
	[BoxGroup("Loggers")] public Aggro loadingLogger;
	[BoxGroup("Loggers")] public Aggro uiLogger;
	[BoxGroup("Loggers")] public Aggro combatLogger;
	[BoxGroup("Loggers")] public Aggro nickLogger;
	[BoxGroup("Loggers")] public Aggro crabfileLogger;
	[BoxGroup("Loggers")] public Aggro audioLogger;
	[BoxGroup("Loggers")] public Aggro localizationLogger;
	[BoxGroup("Loggers")] public Aggro cutsceneLogger;
	[BoxGroup("Loggers")] public Aggro combatAnalysisLogger;
	[BoxGroup("Loggers")] public Aggro cameraLogger;

	public void OnEnable()
	{
		
	}

	[ShowNativeProperty]
	public static DebugSettings_Loggers Loggers
	{
		get => DebugSettings._s.loggers;
		set => DebugSettings._s.loggers = value;
	}

	public bool prependFrameNumber
	{
		get => _prependFrameNumber;
		set => _prependFrameNumber = value;

	}

	public void TestDefaultLogger()
	{
		Debug.Log("This shouldn't ever print");
	}

	[Button()]
	public void RefreshColorNumbers()
	{
		defaultLogger.RefreshColorNumber();
		playerLogger.RefreshColorNumber();
		loadingLogger.RefreshColorNumber();
		uiLogger.RefreshColorNumber();
		combatLogger.RefreshColorNumber();
		nickLogger.RefreshColorNumber();
		crabfileLogger.RefreshColorNumber();
		audioLogger.RefreshColorNumber();
		localizationLogger.RefreshColorNumber();
		cutsceneLogger.RefreshColorNumber();
		combatAnalysisLogger.RefreshColorNumber();
		cameraLogger.RefreshColorNumber();
	}
}
