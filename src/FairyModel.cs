/*
 * Builds the bonus table once, in Awake, from the "FairyInfo" info document, keyed by bonus ID;
 * FairyController reads it for its weighted reward pick. A row with any cell that fails to parse
 * is logged and skipped.
 */
using UnityEngine;
using System.Collections.Generic;

public class FairyModel : Singleton<FairyModel>
{
	public Dictionary<FairyBonusID, FairyBonusInfo> allFairyInfo { get; private set; }
	
	protected override void Awake()
	{
		base.Awake();
		
		LoadFairyInfo();
	}
	
	private void LoadFairyInfo()
	{
		allFairyInfo = new Dictionary<FairyBonusID, FairyBonusInfo>(GHComparers.FairyBonusIDComparer);
		
		InfoDoc doc = InfoDocs.GetInfoDoc("FairyInfo");
		foreach (var row in doc)
		{
			FairyBonusID fairyBonusID;
			if (!row.TryGetCell<FairyBonusID>("FairyBonusID", out fairyBonusID))
			{
				Debug.LogError("FairyBonusID parsing failed at "+ row.GetCell<string>("FairyBonusID"));
				continue;
			}
			int duration;
			if (!row.TryGetCell<int>("Duration", out duration))
			{
				Debug.LogError("Duration parsing failed at "+ fairyBonusID);
				continue;
			}
			float magnitude;
			if (!row.TryGetCell<float>("Magnitude", out magnitude))
			{
				Debug.LogError("Magnitude parsing failed at "+ fairyBonusID);
				continue;
			}
			float chance;
			if (!row.TryGetCell<float>("Chance", out chance))
			{
				Debug.LogError("Chance parsing failed at "+ fairyBonusID);
				continue;
			}
			bool movie;
			if (!row.TryGetCell<bool>("Movie", out movie))
			{
				Debug.LogError("Movie parsing failed at "+ fairyBonusID);
				continue;
			}

			FairyBonusInfo fairyInfo = new FairyBonusInfo(fairyBonusID, duration, magnitude, chance, movie);
			// Add throws on a second row with the same ID, which ends loading before the remaining
			// rows are read.
			allFairyInfo.Add(fairyBonusID, fairyInfo);
		}
	}
	
	/// <summary>
	/// Returns null rather than throwing for an ID that has no loaded row.
	/// </summary>
	public FairyBonusInfo GetFairyInfo(FairyBonusID fairyBonusID)
	{
		if (!allFairyInfo.ContainsKey(fairyBonusID))
		{
			return null;
		}
		return allFairyInfo[fairyBonusID];
	}
}
