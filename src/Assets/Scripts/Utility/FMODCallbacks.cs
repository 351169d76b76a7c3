/*
 * Registers a timeline-marker callback on an FMOD Studio event instance and logs each marker name
 * as playback reaches it. SetUpCallbacks stores this component in the instance's user data through
 * a GCHandle and keeps the delegate in a field. FMOD calls the static callback, which wraps the
 * instance pointer, reads the marker properties and passes the name to ParseMarkerName.
 */
using System.Runtime.InteropServices;
using AOT;
using FMOD;
using FMOD.Studio;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class FMODCallbacks : MonoBehaviour
{
    /// <summary>
    /// Keeping the delegate in a field keeps it referenced while native FMOD may still call it, so
    /// the garbage collector does not collect it.
    /// </summary>
    public FMOD.Studio.EVENT_CALLBACK beatCallback;

    public void SetUpCallbacks(FMOD.Studio.EventInstance instance)
    {
        beatCallback = TimelineMarkerCallback;

        // The GCHandle gives a pointer to this component that native user data can hold, and it
        // keeps the component reachable until the handle is freed.
        GCHandle gchandle = GCHandle.Alloc(this);
        FMOD.RESULT result = instance.setUserData(GCHandle.ToIntPtr(gchandle));
        result = instance.setCallback(beatCallback, FMOD.Studio.EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
    }

    /// <summary>
    /// MonoPInvokeCallback lets AOT builds such as IL2CPP call this method from native code, which
    /// requires the method to be static.
    /// </summary>
    [MonoPInvokeCallback(typeof(FMOD.Studio.EVENT_CALLBACK))]
     public static FMOD.RESULT TimelineMarkerCallback(FMOD.Studio.EVENT_CALLBACK_TYPE type, System.IntPtr timelineInfoPtr, System.IntPtr parameterPtr)
    {

        // The second argument is wrapped as the event instance that the callback fired on.
        FMOD.Studio.EventInstance instance = new FMOD.Studio.EventInstance(timelineInfoPtr);
        System.IntPtr userDataPtr;
        FMOD.RESULT r = instance.getUserData(out userDataPtr);
        // These two errors mean the instance's user data cannot be read, and they are answered
        // with OK instead of being passed back to FMOD.
        if(r == FMOD.RESULT.ERR_INVALID_HANDLE || r == FMOD.RESULT.ERR_EVENT_NOTFOUND){
            return FMOD.RESULT.OK;
        }
        GCHandle gchandle = GCHandle.FromIntPtr(userDataPtr);

        // The third pointer is copied into a managed marker-properties struct before the type
        // check; only TIMELINE_MARKER callbacks are registered.
        FMOD.Studio.TIMELINE_MARKER_PROPERTIES parameter = (FMOD.Studio.TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameterPtr, typeof(FMOD.Studio.TIMELINE_MARKER_PROPERTIES));
        string markername = parameter.name;

        switch(type)
        {

            case EVENT_CALLBACK_TYPE.TIMELINE_MARKER:
            {
                ParseMarkerName(markername);
                break;
            }
        }

        return RESULT.OK;
    }

    public static void ParseMarkerName(string name){
        Debug.Log("MARKER "+name+" REACHED!");
    }
}
