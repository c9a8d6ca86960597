using System;
using UnityEngine;

/// <summary>
/// Logging shared by the app: each message goes to the log and to the listeners of RaiseDebugEvent
/// </summary>
public static class VirtualMadisonUtilities
{
    public static event EventHandler<DebugEventArgs> RaiseDebugEvent;

    public static void DebugLog(string message)
    {
        Debug.Log(message);
        if (RaiseDebugEvent != null)
            RaiseDebugEvent.Invoke(null, new DebugEventArgs(message));
    }

    public class DebugEventArgs : EventArgs
    {
        public DebugEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
