using UnityEngine;

/// <summary>
/// Base of the components whose [AcceptMessage]/[AcceptCallback]/[AcceptType] handlers receive what the
/// messaging backend delivers.
/// </summary>
public class MessagingMonoBehavior : MonoBehaviour
{
}
