/*
 * Logs messages to the Unity console and keeps each one in a summary, which LogText writes to a
 * file with one line per message.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class CrabDebug
{
    public static string LogFolder { get { return Application.persistentDataPath + "/Logs"; } }
    public static readonly Summary CrabSummary = new Summary();

    public class Summary
    {
        public List<string> lines = new List<string>();

        public void LogText(string path)
        {
            // Creates the folder first, so writing works when the folder is missing.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
        }
    }

    public static void Log(string message, Object obj = null)
    {
        CrabSummary.lines.Add(message);
        Debug.Log(message, obj);
    }
}
