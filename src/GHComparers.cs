/*
 * Holds one shared comparer instance per key type, meant to be passed to Dictionary constructors.
 * Each enum comparer tests equality with == and uses the member's int value as the hash, so two
 * keys match exactly when their numbers match. The GameObject comparer matches keys by reference
 * only and hashes them by instance ID, using 0 for null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Equality comparers for dictionary keys, so enum keys are compared as plain numbers instead of
/// through the boxing default comparer, and GameObject keys by identity.
/// </summary>
public static class GHComparers
{
	/// <summary>
	/// Static readonly fields, so every dictionary that uses a comparer shares the same instance;
	/// the comparers hold no state.
	/// </summary>
	public static readonly IEqualityComparer<BossActionStateID> BossActionStateIDComparer = new BossActionStateIDEqualityComparer();
	public static readonly IEqualityComparer<BossCustomizationCategory> BossCustomizationCategoryComparer = new BossCustomizationCategoryEqualityComparer();
	public static readonly IEqualityComparer<FairyBonusID> FairyBonusIDComparer = new FairyBonusIDEqualityComparer();
	public static readonly IEqualityComparer<FinisherActionType> FinisherActionTypeComparer = new FinisherActionTypeEqualityComparer();
	public static readonly IEqualityComparer<MapID> MapIDComparer = new MapIDEqualityComparer();
	public static readonly IEqualityComparer<StageID> StageIDComparer = new StageIDEqualityComparer();
	public static readonly IEqualityComparer<WeaponCustomizationID> WeaponCustomizationIDComparer = new WeaponCustomizationIDEqualityComparer();
	public static readonly IEqualityComparer<GameObject> GameObjectComparer = new GameObjectEqualityComparer();

	private class BossActionStateIDEqualityComparer : IEqualityComparer<BossActionStateID>
	{
		public bool Equals(BossActionStateID x, BossActionStateID y) { return x == y; }
		/// <summary>
		/// Equal enum values always give equal hashes, which is what Equals requires of
		/// GetHashCode.
		/// </summary>
		public int GetHashCode(BossActionStateID obj) { return (int)obj; }
	}

	private class BossCustomizationCategoryEqualityComparer : IEqualityComparer<BossCustomizationCategory>
	{
		public bool Equals(BossCustomizationCategory x, BossCustomizationCategory y) { return x == y; }
		public int GetHashCode(BossCustomizationCategory obj) { return (int)obj; }
	}

	private class FairyBonusIDEqualityComparer : IEqualityComparer<FairyBonusID>
	{
		public bool Equals(FairyBonusID x, FairyBonusID y) { return x == y; }
		public int GetHashCode(FairyBonusID obj) { return (int)obj; }
	}

	private class FinisherActionTypeEqualityComparer : IEqualityComparer<FinisherActionType>
	{
		public bool Equals(FinisherActionType x, FinisherActionType y) { return x == y; }
		public int GetHashCode(FinisherActionType obj) { return (int)obj; }
	}

	private class MapIDEqualityComparer : IEqualityComparer<MapID>
	{
		public bool Equals(MapID x, MapID y) { return x == y; }
		public int GetHashCode(MapID obj) { return (int)obj; }
	}

	private class StageIDEqualityComparer : IEqualityComparer<StageID>
	{
		public bool Equals(StageID x, StageID y) { return x == y; }
		public int GetHashCode(StageID obj) { return (int)obj; }
	}

	private class WeaponCustomizationIDEqualityComparer : IEqualityComparer<WeaponCustomizationID>
	{
		public bool Equals(WeaponCustomizationID x, WeaponCustomizationID y) { return x == y; }
		public int GetHashCode(WeaponCustomizationID obj) { return (int)obj; }
	}

	// By reference: a prefab key stays the same key even after Unity reports it as destroyed.
	private class GameObjectEqualityComparer : IEqualityComparer<GameObject>
	{
		/// <summary>
		/// ReferenceEquals skips UnityEngine.Object's overloaded ==, which treats a destroyed
		/// object as equal to null, so a destroyed key still matches only itself.
		/// </summary>
		public bool Equals(GameObject x, GameObject y) { return object.ReferenceEquals(x, y); }
		/// <summary>
		/// The ReferenceEquals check keeps GetInstanceID from being called on a null reference. The
		/// same reference always gives the same instance ID, so the hash agrees with Equals.
		/// </summary>
		public int GetHashCode(GameObject obj) { return object.ReferenceEquals(obj, null) ? 0 : obj.GetInstanceID(); }
	}
}
