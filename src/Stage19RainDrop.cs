/*
 * Runs a single pooled raindrop. Activate places it and tints it a random blend of color1 and
 * color2, and Update drops it at 10.5 units/s. The first trigger it enters splashes it and returns
 * it to its Stage19Rain pool.
 */
using UnityEngine;

public class Stage19RainDrop : MonoBehaviour {

	private bool isActive = false;
	private Stage19Rain ownerScript;

	public Color color1, color2;
	private float speed = 10.5f;
	
	public tk2dSprite mySprite;

	public GameObject splashPS;

	public void Activate(Vector3 pos, Stage19Rain ownerScript){
		this.ownerScript = ownerScript;
		transform.position = pos;
		gameObject.SetActive(true);
		Vector4 colorDiff = color2 - color1;
		mySprite.color = color1 + colorDiff * UnityEngine.Random.value;
		isActive = true;
	}

	void Update () {
		if(isActive){
			transform.position += Time.deltaTime * speed * Vector3.down;
		}
	}

	protected void OnTriggerEnter(Collider other){
		// Contact with an object named Top is ignored, so the drop keeps falling.
		if(other.gameObject.name == "Top"){
			return;
		}
		if(other.gameObject.tag == "BodyPart"){
			Singleton<StageController>.instance.DropCoins(1, new Vector2(transform.position.x, transform.position.y));
		}
		Instantiate(splashPS, transform.position, Quaternion.identity);
		Deactivate();
	}

	private void Deactivate(){
		ownerScript.RequeueRainDrop(this);
		gameObject.SetActive(false);
		isActive = false;
	}

}
