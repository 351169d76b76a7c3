using System.IO;
using UnityEngine;

// Logging through a numbered channel: 100.say("..."), "...".say().
public static class LogExtensions
{
    public static void say(this int channel, object message)
    {
        Debug.Log($"[{channel}] {message}");
    }

    public static void say(this string message)
    {
        Debug.Log(message);
    }

    // Marks a message as frequent, low-value output.
    public static string ToLogSpam(this string message)
    {
        return "[spam] " + message;
    }

    public static void LogSpam(this Object source, string message)
    {
        Debug.Log(message.ToLogSpam(), source);
    }
}

// Save-file paths and files.
public static class PathExtensions
{
    // Opens the file for writing from its start, emptied; creates it and its folder when missing.
    public static FileStream CreateOrOpenFile(this string path)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
            Directory.CreateDirectory(folder);
        return new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
    }

    // "…/savefile2.bin" -> "savefile2".
    public static string GetSaveFileNameFromPath(this string path)
    {
        return Path.GetFileNameWithoutExtension(path);
    }

    // The backup of filePath ("name_bu.ext", the game's backup naming), placed in the folder given by location:
    // location is either a backup folder or a file path whose folder is used.
    public static string ToBackupPath(this string location, string filePath)
    {
        string folder = location;
        if (Path.GetFileName(location) == Path.GetFileName(filePath) || Path.HasExtension(location))
            folder = Path.GetDirectoryName(location);
        string backupName = Path.GetFileNameWithoutExtension(filePath) + "_bu" + Path.GetExtension(filePath);
        return string.IsNullOrEmpty(folder) ? backupName : Path.Combine(folder, backupName);
    }
}

public static class HashExtensions
{
    // 32-bit FNV-1a hash of the string's characters: stable between runs.
    public static uint Hash(this string text)
    {
        uint hash = 2166136261u;
        foreach (char c in text)
        {
            hash ^= c;
            hash *= 16777619u;
        }
        return hash;
    }
}
