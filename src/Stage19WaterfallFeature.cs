using UnityEngine;

public class Stage19WaterfallFeature : StageFeatureScript{

	public GameObject waterfallHider;  // The "Boss Hit Parts" object in "Features", hiding the waterfall particles behind the bosses.
	public LWFSprite waterfallLWF;
	public ParticleSystem waterfallPS;

	public override void ShowFeature(){
		// The hider is turned off so the waterfall behind the bosses becomes visible.
		waterfallHider.SetActive(false);
		waterfallPS.Play();
		waterfallLWF.Play();
	}

}
