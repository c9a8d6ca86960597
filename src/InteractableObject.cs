using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An object the pointer can hover over and select. The pointer raises these events.
/// </summary>
public class InteractableObject : MonoBehaviour
{
    public UnityEvent OnHover = new UnityEvent();
    public UnityEvent OnHoverExit = new UnityEvent();
    public UnityEvent OnSelected = new UnityEvent();
}
