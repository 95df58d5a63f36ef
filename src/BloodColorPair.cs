using UnityEngine;
using System;

/// <summary>
/// The blood colour weapons use for one blood option (GameModel.optionBloodID).
/// </summary>
[Serializable]
public class BloodColorPair
{
	public BloodID bloodID;
	public Color color = Color.red;
}
