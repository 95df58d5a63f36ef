using System.Collections.Generic;

/// <summary>
/// A whole finisher of one stage: the prompts of each action group and the sound (with its delay)
/// played when the group is done, all keyed by the sheet's ActionGroupNumber.
/// </summary>
public class FinisherSequenceActionInput
{
	public Dictionary<int, List<FinisherActionInputInfo>> sequenceActionInputInfo { get; private set; }
	public Dictionary<int, SoundEnum> soundEnum { get; private set; }
	public Dictionary<int, float> soundDelay { get; private set; }

	public FinisherSequenceActionInput(Dictionary<int, List<FinisherActionInputInfo>> sequenceActionInputInfo, Dictionary<int, SoundEnum> soundEnum, Dictionary<int, float> soundDelay)
	{
		this.sequenceActionInputInfo = sequenceActionInputInfo;
		this.soundEnum = soundEnum;
		this.soundDelay = soundDelay;
	}
}
