using System.Collections.Generic;

/// <summary>
/// One prompt of a finisher group as read from the FinisherQTEDesign sheet: its type, how long the
/// player has for it, the coins it pays and its type's parameters ("pos" for Tap, "dir" for Swipe).
/// </summary>
public class FinisherActionInputInfo
{
	public FinisherActionType finisherActionType { get; private set; }
	public float actionTime { get; private set; }
	public int actionReward { get; private set; }
	public Dictionary<string, object> parameters { get; private set; }

	public FinisherActionInputInfo(FinisherActionType finisherActionType, float actionTime, int actionReward, Dictionary<string, object> parameters)
	{
		this.finisherActionType = finisherActionType;
		this.actionTime = actionTime;
		this.actionReward = actionReward;
		this.parameters = parameters;
	}
}
