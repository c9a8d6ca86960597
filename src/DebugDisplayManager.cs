/*
 * While enabled, shows the message of each debug event raised through VirtualMadisonUtilities in
 * one text element, replacing the previous message.
 */
using TMPro;
using UnityEngine;

public class DebugDisplayManager : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI debugText;

    public void HandleDebugEvent(object sender, VirtualMadisonUtilities.DebugEventArgs e)
    {
        debugText.text = e.Message;
    }

    private void OnEnable()
    {
        VirtualMadisonUtilities.RaiseDebugEvent += HandleDebugEvent;
    }

    private void OnDisable()
    {
        VirtualMadisonUtilities.RaiseDebugEvent -= HandleDebugEvent;
    }
}
