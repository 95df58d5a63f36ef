using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// What a plain dropped item pays out when it is collected.
/// </summary>
public enum DroppedItemType
{
	Coin,
	Diamond,
	Heart,
	BossTrophy
}

/// <summary>
/// A pickup dropped on the stage (coin, diamond, heart, boss trophy). A touch collects it and it flies
/// to its HUD counter; an item left alone collects itself after autoCollectTime.
/// </summary>
public class DroppedItem : MonoBehaviour
{
	/// <summary>
	/// Items on the stage that can still be touched, flying ones included; destroyed entries are
	/// pruned by StageController.
	/// </summary>
	public static List<DroppedItem> allDroppedItems = new List<DroppedItem>();

	public DroppedItemType itemType = DroppedItemType.Coin;

	/// <summary>
	/// How close (in world units, on screen) a touch must land to collect the item.
	/// </summary>
	public float touchRadius = 1f;

	/// <summary>
	/// Seconds before an untouched item collects itself; zero or less never.
	/// </summary>
	public float autoCollectTime = 10f;

	public float flyToHUDTime = 0.5f;
	public AudioClip collectSound;

	public bool collecting { get; protected set; }

	protected int containedCount = 1;

	private bool rewardGiven;
	private bool madeKinematic;
	private bool madeTrigger;
	private Coroutine flyRoutine;

	/// <summary>
	/// count is how much of its kind the item holds.
	/// </summary>
	public virtual void Initialize(Vector3 position, int count)
	{
		ResetItem(count);
		transform.position = position;
		Register();

		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null && !body.isKinematic)
		{
			body.velocity = GetLaunchVelocity();
		}

		if (autoCollectTime > 0f)
		{
			Invoke("AutoCollect", autoCollectTime);
		}
	}

	protected void ResetItem(int count)
	{
		containedCount = count;
		CancelInvoke("AutoCollect");
		StopFlying();
		RestorePhysics();
		collecting = false;
		rewardGiven = false;
	}

	protected void Register()
	{
		if (!allDroppedItems.Contains(this))
		{
			allDroppedItems.Add(this);
		}
	}

	protected virtual Vector3 GetLaunchVelocity()
	{
		return new Vector3(Random.Range(-3f, 3f), Random.Range(10f, 15f), 0f);
	}

	public void ItemTouched(Vector3 position)
	{
		if (collecting || !gameObject.activeInHierarchy)
		{
			return;
		}
		Vector3 offset = position - transform.position;
		offset.z = 0f;
		if (offset.sqrMagnitude <= touchRadius * touchRadius)
		{
			Collect();
		}
	}

	private void AutoCollect()
	{
		Collect();
	}

	public void Collect()
	{
		if (collecting)
		{
			return;
		}
		BeginCollecting();
		if (gameObject.activeInHierarchy && flyToHUDTime > 0f)
		{
			flyRoutine = StartCoroutine(FlyToHUD());
		}
		else
		{
			FinishCollecting();
		}
	}

	/// <summary>
	/// Pays out every item on the stage at once, as the stage is about to go.
	/// </summary>
	public static void CollectAllItemsNow()
	{
		List<DroppedItem> items = new List<DroppedItem>(allDroppedItems);
		foreach (DroppedItem item in items)
		{
			if (item == null)
			{
				allDroppedItems.Remove(item);
			}
			else if (item.gameObject.activeInHierarchy)
			{
				item.CollectNow();
			}
		}
	}

	private void CollectNow()
	{
		if (!collecting)
		{
			BeginCollecting();
		}
		StopFlying();
		FinishCollecting();
	}

	private void BeginCollecting()
	{
		collecting = true;
		CancelInvoke("AutoCollect");

		// The item stops taking part in physics while it flies to the HUD.
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null && !body.isKinematic)
		{
			body.velocity = Vector3.zero;
			body.isKinematic = true;
			madeKinematic = true;
		}
		Collider itemCollider = GetComponent<Collider>();
		if (itemCollider != null && !itemCollider.isTrigger)
		{
			itemCollider.isTrigger = true;
			madeTrigger = true;
		}

		HUD hud = Singleton<HUD>.instance;
		if (hud != null)
		{
			ShowCollecting(hud);
		}
	}

	private IEnumerator FlyToHUD()
	{
		Vector3 start = transform.position;
		float elapsed = 0f;
		while (elapsed < flyToHUDTime)
		{
			elapsed += Time.deltaTime;
			// The target is read every frame, since counters slide in while items fly.
			transform.position = Vector3.Lerp(start, GetHUDTarget(start), elapsed / flyToHUDTime);
			yield return null;
		}
		flyRoutine = null;
		FinishCollecting();
	}

	/// <summary>
	/// Where the item's HUD counter appears in the game world, at the item's depth; the item stays put
	/// when there is no counter to fly to.
	/// </summary>
	private Vector3 GetHUDTarget(Vector3 from)
	{
		HUD hud = Singleton<HUD>.instance;
		Transform icon = hud != null ? GetHUDIcon(hud) : null;
		if (icon == null)
		{
			return from;
		}
		Vector3 target = icon.position;
		Camera gameCamera = Camera.main;
		if (hud.hudCamera != null && gameCamera != null)
		{
			target = gameCamera.ScreenToWorldPoint(hud.hudCamera.WorldToScreenPoint(icon.position));
		}
		target.z = from.z;
		return target;
	}

	private void FinishCollecting()
	{
		allDroppedItems.Remove(this);
		if (rewardGiven)
		{
			return;
		}
		rewardGiven = true;
		PayOut();

		if (collectSound != null)
		{
			AudioController.instance.PlaySound(collectSound, transform.position);
		}
		RemoveItem();

		HUD hud = Singleton<HUD>.instance;
		if (hud != null)
		{
			ShowCollected(hud);
		}
	}

	/// <summary>
	/// Credits the player. Dropped diamonds and hearts were held back from the reward that dropped
	/// them; a boss trophy was already counted when the battle was won, so it only shows.
	/// </summary>
	protected virtual void PayOut()
	{
		switch (itemType)
		{
			case DroppedItemType.Coin:
				Singleton<PlayerModel>.instance.AddGold(containedCount);
				break;
			case DroppedItemType.Diamond:
				Singleton<PlayerModel>.instance.AddDiamond(containedCount);
				break;
			case DroppedItemType.Heart:
				Singleton<PlayerModel>.instance.AddHeart(containedCount);
				break;
		}
	}

	/// <summary>
	/// Every CollectingDiamond/Heart here is matched by a CollectedDiamond/Heart in ShowCollected.
	/// </summary>
	protected virtual void ShowCollecting(HUD hud)
	{
		switch (itemType)
		{
			case DroppedItemType.Diamond:
				hud.CollectingDiamond();
				break;
			case DroppedItemType.Heart:
				hud.CollectingHeart();
				break;
			case DroppedItemType.BossTrophy:
				hud.PrimeBossTrophyCollectAnimation();
				break;
		}
	}

	protected virtual void ShowCollected(HUD hud)
	{
		switch (itemType)
		{
			case DroppedItemType.Coin:
				hud.PulseCoinIcon();
				break;
			case DroppedItemType.Diamond:
				hud.CollectedDiamond();
				break;
			case DroppedItemType.Heart:
				hud.CollectedHeart();
				break;
			case DroppedItemType.BossTrophy:
				hud.PlayBossTrophyCollectAnimation();
				Singleton<BossBattleController>.instance.TrophyCollectedTestNeedToNotify();
				break;
		}
	}

	protected virtual Transform GetHUDIcon(HUD hud)
	{
		GameObject counter = null;
		string iconName = null;
		switch (itemType)
		{
			case DroppedItemType.Coin:
				counter = hud.currentGold;
				iconName = "goldIcon";
				break;
			case DroppedItemType.Diamond:
				counter = hud.currentDiamond;
				iconName = "diamondsIcon";
				break;
			case DroppedItemType.Heart:
				counter = hud.heartButton != null ? hud.heartButton.gameObject : null;
				iconName = "heartIcon";
				break;
			case DroppedItemType.BossTrophy:
				counter = hud.bossTrophyIcon;
				break;
		}
		if (counter == null)
		{
			return null;
		}
		Transform icon = iconName != null ? counter.transform.Find(iconName) : null;
		return icon != null ? icon : counter.transform;
	}

	protected virtual void RemoveItem()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Clears the item when its object is recycled or destroyed by its owner.
	/// </summary>
	public void OnDestroyCoin()
	{
		CancelInvoke("AutoCollect");
		StopFlying();
		allDroppedItems.Remove(this);
		RestorePhysics();
		collecting = false;
	}

	private void StopFlying()
	{
		if (flyRoutine != null)
		{
			StopCoroutine(flyRoutine);
			flyRoutine = null;
		}
	}

	private void RestorePhysics()
	{
		if (madeKinematic)
		{
			Rigidbody body = GetComponent<Rigidbody>();
			if (body != null)
			{
				body.isKinematic = false;
			}
			madeKinematic = false;
		}
		if (madeTrigger)
		{
			Collider itemCollider = GetComponent<Collider>();
			if (itemCollider != null)
			{
				itemCollider.isTrigger = false;
			}
			madeTrigger = false;
		}
	}

	/// <summary>
	/// An item destroyed while flying to the HUD still pays out.
	/// </summary>
	protected virtual void OnDestroy()
	{
		allDroppedItems.Remove(this);
		if (collecting && !rewardGiven && !InstanceController.applicationIsQuitting)
		{
			rewardGiven = true;
			PayOut();
			HUD hud = Singleton<HUD>.instance;
			if (hud != null)
			{
				ShowCollected(hud);
			}
		}
	}
}
