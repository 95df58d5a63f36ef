/*
 * Keeps a separate scope camera for the sniper rifle. Selecting the weapon unparents the camera,
 * and each touch moves it over the touch point, clamped to a fixed rectangle. The camera is
 * destroyed together with the manager.
 */
using UnityEngine;

public class SniperRifleWeaponManager : FPSGunWeaponManager
{
		public Camera scopeCamera;

		// detach the scope camera so it moves on its own
		public override void SelectWeapon()
		{
				base.SelectWeapon();

				if (scopeCamera != null)
						scopeCamera.transform.parent = null;
		}

		protected override void OnDestroy()
		{
				// The camera was unparented in SelectWeapon, so destroying this object would not
				// take it along; it has to be destroyed by hand.
				if (scopeCamera != null)
						Destroy(scopeCamera.gameObject);

				base.OnDestroy();
		}

		public override void TouchAction(TouchableObject touchedObject, int touchIndex, 
				TouchType touchType, Vector3 touchPosition)
		{
				base.TouchAction(touchedObject, touchIndex, touchType, touchPosition);

				// update target position

				if (scopeCamera != null)
				{
						// Clamps the touch to x in [-7.8, 7.8] and y in [-3.6, 3.6]. For example,
						// a touch at (9, -5) becomes (7.8, -3.6).
						if (touchPosition.x < -7.8f)
								touchPosition.x = -7.8f;

						if (touchPosition.x > 7.8f)
								touchPosition.x = 7.8f;

						if (touchPosition.y < -3.6f)
								touchPosition.y = -3.6f;

						if (touchPosition.y > 3.6f)
								touchPosition.y = 3.6f;

						// Vector3.back is (0, 0, -1), so the camera sits 15 units toward negative
						// z from the clamped point and uses this manager's rotation.
						scopeCamera.transform.position = touchPosition + 15f * Vector3.back;
						scopeCamera.transform.rotation = transform.rotation;
				}
		}
}
