using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A full-screen blocker that swallows touches while the game waits. It shows while any ticket taken
/// with Add is not yet given back with Remove.
/// </summary>
public class ScreenBlocker : MonoBehaviour
{
	/// <summary>
	/// The collider and dark sprite that block the screen; this object itself when not set.
	/// </summary>
	public GameObject blocker;

	private HashSet<int> activeIDs = new HashSet<int>();
	private int lastID;

	private void Awake()
	{
		UpdateBlocker();
	}

	public int Add()
	{
		lastID++;
		activeIDs.Add(lastID);
		UpdateBlocker();
		return lastID;
	}

	public void Remove(int id)
	{
		if (!activeIDs.Remove(id))
		{
			Debug.LogWarning("GH: screen blocker " + id + " was not active");
		}
		UpdateBlocker();
	}

	private void UpdateBlocker()
	{
		GameObject target = blocker != null ? blocker : gameObject;
		bool show = activeIDs.Count > 0;
		if (target.activeSelf != show)
		{
			target.SetActive(show);
		}
	}
}
