using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the party (the other players in the player's multiplayer room) and opens the friends panel.
/// The party empties whenever the player is back to playing alone.
/// </summary>
public class FriendsController : Singleton<FriendsController>
{
	private const string FRIENDS_PANEL_PREFAB = "Prefabs/HUD/FriendsPanel";
	// In front of the HUD buttons (z -15) and the menu over the map (z -33), behind the panels.
	private const float FRIENDS_PANEL_Z = -35f;

	public FriendsPanel friendsPanel { get; private set; }

	// Login name -> the player's init data (facebook_name, boss_trophies, boss look...).
	private Dictionary<string, Dictionary<string, object>> party = new Dictionary<string, Dictionary<string, object>>();
	// Login names in the order the players joined.
	private List<string> partyOrder = new List<string>();

	private void Start()
	{
		GameController.instance.RoomStateUpdatedDelegate += RoomStateUpdated;
	}

	private void OnDestroy()
	{
		GameController.instance.RoomStateUpdatedDelegate -= RoomStateUpdated;
	}

	/// <summary>
	/// A player who is already in the party only has their data replaced.
	/// </summary>
	public void AddFriendToParty(string friend, Dictionary<string, object> data)
	{
		if (string.IsNullOrEmpty(friend))
		{
			return;
		}
		if (!party.ContainsKey(friend))
		{
			partyOrder.Add(friend);
		}
		party[friend] = data;
		Singleton<HUD>.instance.UpdateMultiplayerCounter(partyOrder.Count);
		RefreshPanel();
	}

	public void RemoveFriendFromParty(string loginName)
	{
		if (loginName == null || !party.ContainsKey(loginName))
		{
			return;
		}
		party.Remove(loginName);
		partyOrder.Remove(loginName);
		Singleton<HUD>.instance.UpdateMultiplayerCounter(partyOrder.Count);
		RefreshPanel();
	}

	public void ShowFriendsPanel()
	{
		ShowFriendsPanel(true);
	}

	public void ShowFriendsPanel(bool show)
	{
		if (show)
		{
			if (friendsPanel == null)
			{
				CreateFriendsPanel();
			}
			friendsPanel.Show();
		}
		else if (friendsPanel != null)
		{
			friendsPanel.Hide();
		}
	}

	public List<string> GetPartyMembers()
	{
		return new List<string>(partyOrder);
	}

	/// <summary>
	/// 0 when the player sent no trophy count.
	/// </summary>
	public int GetBossTrophies(string loginName)
	{
		object trophies;
		Dictionary<string, object> data;
		int count;
		if (party.TryGetValue(loginName, out data) && data != null && data.TryGetValue("boss_trophies", out trophies)
			&& trophies != null && int.TryParse(trophies.ToString(), out count))
		{
			return count;
		}
		return 0;
	}

	private void CreateFriendsPanel()
	{
		GameObject panelGO = Instantiate(Resources.Load(FRIENDS_PANEL_PREFAB) as GameObject) as GameObject;
		Vector3 prefabPosition = panelGO.transform.localPosition;
		panelGO.transform.parent = Singleton<HUD>.instance.transform;
		panelGO.transform.localPosition = new Vector3(prefabPosition.x, prefabPosition.y, FRIENDS_PANEL_Z);
		friendsPanel = panelGO.GetComponent<FriendsPanel>();
	}

	private void RoomStateUpdated(RoomState roomState)
	{
		if ((roomState == RoomState.None || roomState == RoomState.SinglePlayer) && partyOrder.Count > 0)
		{
			party.Clear();
			partyOrder.Clear();
			Singleton<HUD>.instance.UpdateMultiplayerCounter(partyOrder.Count);
		}
		RefreshPanel();
	}

	private void RefreshPanel()
	{
		if (friendsPanel != null)
		{
			friendsPanel.Refresh();
		}
	}
}
