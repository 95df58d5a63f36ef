/*
 * Holds one narrator message's show limit and running show count, and builds its localized text
 * from the key "NarratorMessage_" followed by the ID name.
 */
using UnityEngine;

public class NarratorMessageInfo
{	
	public NarratorMessageID narratorMessageID{ get; private set; }
	public NarratorMessageType narratorMessageType{ get; private set; }
	public int maxTimesCanShow{ get; private set; }
	public int timesHasShown{ get; private set; }

	
	public NarratorMessageInfo( NarratorMessageID iNarratorMessageID,NarratorMessageType iNarratorMessageType, int iMaxTimesCanShow, int iTimesHasShown)
	{
		this.narratorMessageID = iNarratorMessageID;
		this.narratorMessageType = iNarratorMessageType;
		this.maxTimesCanShow = iMaxTimesCanShow;
		this.timesHasShown = iTimesHasShown;
	}
	
	public string GetMessage()
	{
		return Singleton<LocalizationModel>.instance.GetLocalizedString("NarratorMessage_"+narratorMessageID.ToString());
	}
	
	public void increaseTimesSeen()
	{
		this.timesHasShown++;
	}

	/// <summary>
	/// A limit of -1 means no limit. Otherwise the message may show while the count is below the
	/// limit: with a limit of 3, a count of 2 gives true and a count of 3 gives false.
	/// </summary>
	public bool canShow()
	{
		if(maxTimesCanShow == -1 || this.timesHasShown< this.maxTimesCanShow)
			return true;
		else
			return false;
	}
	
	public void SetTimesHasShownBySaveFile(int iTimesHasShown)
	{
		this.timesHasShown = iTimesHasShown;
	}
}
