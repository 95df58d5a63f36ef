using UnityEngine;

/// <summary>
/// Big Joe of stage 30. While his finisher runs (Stage30FinisherHandlerScript sets the flag), the
/// wall weapons of the stage hold their fire.
/// </summary>
public class BigJoeController : MonoBehaviour
{
	public bool isRunningFinisher;
}
