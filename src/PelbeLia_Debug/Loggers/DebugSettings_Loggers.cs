/*
 * Holds the per-area LoggerChannel assets and a frame-number flag as a ScriptableObject that the
 * DebugSettings asset keeps in its loggers field. The static Loggers property reaches it through
 * DebugSettings._s, not through this class's own static. An inspector button refreshes each
 * channel's color number in one pass.
 */
using UnityEngine;
using NaughtyAttributes;
using PelbeLia;

public class DebugSettings_Loggers : ScriptableObject
{
	public static DebugSettings_Loggers _s;
	public static string LoggerSymbol = "#AggroDebug";

	[SerializeField, Tooltip("Add the current frame number after the timestamp in every log message.")]
	public bool _prependFrameNumber; 

	[BoxGroup("Loggers")] public LoggerChannel defaultLogger;
	[BoxGroup("Loggers")] public LoggerChannel playerLogger;
	[BoxGroup("Loggers")] public LoggerChannel loadingLogger;
	[BoxGroup("Loggers")] public LoggerChannel uiLogger;
	[BoxGroup("Loggers")] public LoggerChannel combatLogger;
	[BoxGroup("Loggers")] public LoggerChannel nickLogger;
	[BoxGroup("Loggers")] public LoggerChannel crabfileLogger;
	[BoxGroup("Loggers")] public LoggerChannel audioLogger;
	[BoxGroup("Loggers")] public LoggerChannel localizationLogger;
	[BoxGroup("Loggers")] public LoggerChannel cutsceneLogger;
	[BoxGroup("Loggers")] public LoggerChannel combatAnalysisLogger;
	[BoxGroup("Loggers")] public LoggerChannel cameraLogger;

	public void OnEnable()
	{
		
	}

	[ShowNativeProperty]
	public static DebugSettings_Loggers Loggers
	{
		// Reads through DebugSettings._s, so using this before that static is assigned
		// dereferences null. The setter swaps the instance the DebugSettings asset points at.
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
		// Each of the twelve channels is dereferenced in turn, so every one must be assigned in
		// the inspector. An empty slot stops the refresh at that channel.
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
