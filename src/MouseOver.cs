using UnityEngine;

/// <summary>
/// An empty component.
/// </summary>
public class MouseOver : MonoBehaviour {
}
