/*
 * A serializable record of play sessions and debug counters, with one shared Instance. Starting a
 * session appends a new one stamped with the UTC time and makes it both active and current. The
 * Alter and Set methods change the session at activeSession.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerData
{
	[Serializable]
	public class PlaySession
	{
		public string playSessionTimeStarted;
		public long timeInPlaySession;
		public int debugModeCount, godmodeCount, noClipCount;
		public bool inGodmode;
	}

	public static PlayerData Instance = new PlayerData();
	public static bool inSession;

	/// <summary>
	/// The list starts with one blank session, so index 0 is valid for active before any session
	/// starts.
	/// </summary>
	public List<PlaySession> playSessions = new List<PlaySession> { new PlaySession() };
	public int activeSession, currSession;
	public bool countSessionTime;
	public int session_1_mssCollectedOnStart;
	public bool hasFishingRod;

	PlaySession active { get { return playSessions[activeSession]; } }

	public void StartNewPlaySession()
	{
		playSessions.Add(new PlaySession { playSessionTimeStarted = DateTime.UtcNow.ToString() });
		activeSession = currSession = playSessions.Count - 1;
		countSessionTime = true;
	}

	public void EndCurrentPlaySession()
	{
		countSessionTime = false;
		inSession = false;
	}

	public void AlterDebugModeCount(bool on)
	{
		active.debugModeCount += on ? 1 : -1;
	}

	public void AlterGodmodeCount(int amount)
	{
		active.godmodeCount += amount;
	}

	public void AlterNoClipCount(int amount)
	{
		active.noClipCount += amount;
	}

	public void SetPlayerIsInGodmode(bool on)
	{
		active.inGodmode = on;
	}
}
