using UnityEngine;

/// <summary>
/// Has no members; only its presence on a field carries meaning.
/// </summary>
public class DisplayWithoutEditAttribute : PropertyAttribute { }
