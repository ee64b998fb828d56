using UnityEngine;

/// <summary>
/// Holds the value of a list row for its button callback (a mail key, a ranking row).
/// </summary>
public class ValueObject : MonoBehaviour
{
	public object ObjValue { get; set; }
}
