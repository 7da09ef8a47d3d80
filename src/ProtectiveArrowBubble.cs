using UnityEngine;

/// <summary>
/// Marks a protective bubble: an arrow whose swept ray meets it (or a child of it) is smashed on it,
/// except during a bow challenge.
/// </summary>
public class ProtectiveArrowBubble : MonoBehaviour
{
}
