/*
 * Taser projectile whose rope is a chain of physics pieces drawn as stretched sprites.
 * AttachTaserClip ties the last piece's SpringJoint to the clip's rigidbody and turns on the
 * per-frame sprite update in Update, and OnRecycle turns it off again.
 */
using UnityEngine;

public class TaserWeaponScript : ProjectileWeaponScript {
	
	public GameObject[] taserRopePieces;
	public GameObject[] taserRopeSprites;
	private int numRopePieces;
	private int numRopeSprites;
	private GameObject taserClip;
	private bool movingRope;
	
	
	protected override void Awake () {
		base.Awake();
		
		numRopePieces = taserRopePieces.Length;
		numRopeSprites = taserRopeSprites.Length;
		
	}
	
	public void AttachTaserClip(GameObject clip){
		//Find the last rope piece
		
		if(numRopePieces > 0 && clip != null){
			int lastRopePieceIndex = numRopePieces-1;
			GameObject lastPiece = taserRopePieces[lastRopePieceIndex];
			if(lastPiece != null){
				SpringJoint spring = lastPiece.GetComponent<SpringJoint>();
				spring.connectedBody = clip.GetComponent<Rigidbody>();
				
				movingRope = true;
			}
		}
		
	}
	
	protected override void OnRecycle (){
		base.OnRecycle();
		movingRope = false;
	}
	
	protected override void Update () {
		base.Update();
		
		if(movingRope){
			//adjust the rope sprites
			for(int i = 0; i < numRopeSprites; i++){
				// Sprite i spans pieces i and i+1, so with N pieces at most N-1 sprites are
				// placed.
				if(numRopePieces > i+1){
					AdjustRopeSprite(taserRopeSprites[i], taserRopePieces[i], taserRopePieces[i+1]);
				}
			}
		}
	}
	
	/// <summary>
	/// Centres the sprite between two pieces, rotates it about z to line up with them and sets its
	/// y scale to their distance; pieces at (0,0) and (0,2) give a midpoint of (0,1) and a y scale
	/// of 2.
	/// </summary>
	private void AdjustRopeSprite(GameObject ropeSprite, GameObject ropePiece1, GameObject ropePiece2){
		//adjust position
		ropeSprite.transform.position = (ropePiece1.transform.position + ropePiece2.transform.position)/2;
		
		//calculate rotation
		Vector3 direction = (ropePiece1.transform.position - ropePiece2.transform.position);
		// Atan2(-x, y) measures counter-clockwise from the y axis, matching a sprite whose length runs along local y.
		ropeSprite.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-direction.x, direction.y) * Mathf.Rad2Deg);
		
		//calculate length
		float length = Vector3.Magnitude(ropePiece1.transform.position - ropePiece2.transform.position);
		ropeSprite.transform.localScale = new Vector3(1, length, 1);
	}
}
