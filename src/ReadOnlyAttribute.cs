using UnityEngine;
/// <summary>
/// Marks a serialized field as shown but not editable in the inspector; no effect at run time.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute {
}
