/*
 * Collects Unity log messages into a rolling text buffer and draws it on screen while the
 * backquote key has toggled doShow on.
 */
using UnityEngine;
using NaughtyAttributes;
using Debug = UnityEngine.Debug;

public class ConsoleToGUI : MonoBehaviour {

    public string myLog;
    public string filename;
    public bool doShow = false;
    public int kChars = 700;

    public void OnEnable() {

        // Unsubscribing first keeps Log from being registered twice.
        Application.logMessageReceived -= Log;
        Application.logMessageReceived += Log;
    }

    public void OnDisable() {

        Application.logMessageReceived -= Log;
    }

    public void Update() {
        if (Input.GetKeyDown(KeyCode.BackQuote)) {
            doShow = !doShow;
        }
    }

    public void Log(string logString, string stackTrace, LogType type) {

        myLog = myLog + "\n" + logString;

        // Only the newest kChars characters are kept; with 700, a 750-character log drops its
        // first 50.
        if (myLog.Length > kChars) {

            myLog = myLog.Substring(myLog.Length - kChars);

        }
    }

    public void OnGUI() {
        if (doShow) {
            GUI.Label(new Rect(10, Screen.height - 300, 50, 250), myLog);
        }
    }
}
