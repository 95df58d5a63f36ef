/*
 * Hides its own mesh on Start and tells listeners when a body-part-tagged object enters or leaves
 * its trigger; alreadyCollided pairs each reported touch with one reported leave.
 */
using System;
using UnityEngine;



	public class FloorLight : MonoBehaviour
	{
		public System.Action<FloorLight> OnBossTouch;
		public System.Action<FloorLight> OnBossLeave;
		bool alreadyCollided = false;
		public bool isBossCollidable { get; private set; }
		public MeshRenderer meshRend { get; private set; }

		// Use this for initialization
		void Start ()
		{
			meshRend = GetComponent<MeshRenderer>();
			meshRend.enabled = false;
			// isBossCollidable is true only when a BoxCollider sits on the same object.
			if( GetComponent<BoxCollider>() == null )
				isBossCollidable = false;
			else
				isBossCollidable = true;
		}

		void OnTriggerEnter ( Collider collision )
		{
			if( collision.gameObject.CompareTag (GHConst.TAG_BODY_PART) )
			{
				// With no listener attached, the touch is not recorded, so a later exit reports
				// nothing either.
				if( OnBossTouch != null && !alreadyCollided )
				{
					alreadyCollided = true;
					OnBossTouch( this );
				}
			}
		}

		void OnTriggerExit ( Collider collision )
		{
			if( collision.gameObject.CompareTag(GHConst.TAG_BODY_PART) )
			{
				// The flag counts no colliders, so with two body parts inside, the first to exit
				// fires OnBossLeave.
				if( OnBossLeave != null && alreadyCollided )
				{
					alreadyCollided = false;
					OnBossLeave( this );
				}
			}
		}
	}
