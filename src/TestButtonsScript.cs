/*
 * Debug panel that binds twenty-five tk2d UI buttons to test actions and labels each one in Start.
 * Each handler calls straight into game singletons to grant gold, diamonds, XP, trophies or weapon
 * parts, toggle random matching, unlock weapons or bosses, trigger ad and IAP flows, or tear down
 * UI. Start reads every button and label field, so all fifty must be assigned in the Inspector.
 * Only two values persist between clicks: flipflop for the weapon toggle and the static
 * randomMatching flag.
 */
using UnityEngine;

public class TestButtonsScript : MonoBehaviour {
	public tk2dUIItem button1;
	public tk2dTextMesh button1Text;
	public tk2dUIItem button2;
	public tk2dTextMesh button2Text;
	public tk2dUIItem button3;
	public tk2dTextMesh button3Text;
	public tk2dUIItem button4;
	public tk2dTextMesh button4Text;
	public tk2dUIItem button5;
	public tk2dTextMesh button5Text;
	public tk2dUIItem button6;
	public tk2dTextMesh button6Text;
	public tk2dUIItem button7;
	public tk2dTextMesh button7Text;
	public tk2dUIItem button8;
	public tk2dTextMesh button8Text;
	public tk2dUIItem button9;
	public tk2dTextMesh button9Text;
	public tk2dUIItem button10;
	public tk2dTextMesh button10Text;
	public tk2dUIItem button11;
	public tk2dTextMesh button11Text;
	public tk2dUIItem button12;
	public tk2dTextMesh button12Text;
	public tk2dUIItem button13;
	public tk2dTextMesh button13Text;
	public tk2dUIItem button14;
	public tk2dTextMesh button14Text;
	public tk2dUIItem button15;
	public tk2dTextMesh button15Text;
	public tk2dUIItem button16;
	public tk2dTextMesh button16Text;
	public tk2dUIItem button17;
	public tk2dTextMesh button17Text;
	public tk2dUIItem button18;
	public tk2dTextMesh button18Text;
	public tk2dUIItem button19;
	public tk2dTextMesh button19Text;
	public tk2dUIItem button20;
	public tk2dTextMesh button20Text;
	public tk2dUIItem button21;
	public tk2dTextMesh button21Text;
	public tk2dUIItem button22;
	public tk2dTextMesh button22Text;
	public tk2dUIItem button23;
	public tk2dTextMesh button23Text;
	public tk2dUIItem button24;
	public tk2dTextMesh button24Text;
	public tk2dUIItem button25;
	public tk2dTextMesh button25Text;
	
	
	/// <summary>
	/// Handed to DO_NOT_USE_BuyAllWeapon and then inverted, so the first press of button 7 passes
	/// true, the second false, and so on.
	/// </summary>
	bool flipflop = true;
	
	// Use this for initialization
	void Start () {
	
		SetUpButtons();
		
		// Each pair subscribes a handler and then writes its label; the labels are fixed English
		// strings and are not passed through localization.
		button1.OnClick += Button1Handler;
		button1Text.text = "+Coin & DIamonds";
		

		button2.OnClick += Button2Handler;
		button2Text.text = "+Boss Trophy";
		

		button3.OnClick += Button3Handler;
		button3Text.text = "+WeaponPart";

		
		button4.OnClick += Button4Handler;
		button4Text.text = "Random Matching Toggle";
		
		button5.OnClick += Button5Handler;
		button5Text.text = "+Boss Slot";

		button6.OnClick += Button6Handler;
		button6Text.text = "+Clean CacheFiles";
		
		button7.OnClick += Button7Handler;
		button7Text.text = "Unlock / Lock All Weapons";

		button8.OnClick += Button8Handler;
		button8Text.text = "+500 XP";

		button9.OnClick += Button9Handler;
		button9Text.text = "IAP purchase1";

		button10.OnClick += Button10Handler;
		button10Text.text = "kiip";

		button11.OnClick += Button11Handler;
		button11Text.text = "heyzap";

		button12.OnClick += Button12Handler;
		button12Text.text = "+Kill Boss";
		
		button13.OnClick += Button13Handler;
		button13Text.text = "VideoAd";
		
		button14.OnClick += Button14Handler;
		button14Text.text = "tapjoy";
		
		button15.OnClick += Button15Handler;
		button15Text.text = "TJ balance";
		
		button16.OnClick += Button16Handler;
		button16Text.text = "Fairy";
		
		button17.OnClick += Button17Handler;
		button17Text.text = "Finisher";
		
		button18.OnClick += Button18Handler;
		button18Text.text = "test int";
		
		button19.OnClick += Button19Handler;
		button19Text.text = "IAP special1";
		
		button20.OnClick += Button20Handler;
		button20Text.text = "android IAP editor";
		
		button21.OnClick += Button21Handler;
		button21Text.text = "Reset Objectives";
		
		button22.OnClick += Button22Handler;
		button22Text.text = "logOut";
		
		button23.OnClick += Button23Handler;
		button23Text.text = "HIDE ALL";
		
		button24.OnClick += Button24Handler;
		button24Text.text = "Unlock All Boss";
		
		button25.OnClick += Button25Handler;
		button25Text.text = "Show new weapon thing";
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	private void SetUpButtons()
	{
		
		
		
	}


	/// <summary>
	/// Static, so it is shared by every instance and outlives this object when button 23 destroys
	/// it; a recreated panel continues toggling from the last value instead of starting from false.
	/// </summary>
	static bool randomMatching = false;
	
	void Button1Handler()
	{
		Singleton<PlayerModel>.instance.AddGold(100000);
		Singleton<PlayerModel>.instance.AddDiamond(10000);
	}
	
	void Button2Handler()
	{
		// AddBossTrophy takes no count, so the trophies are added by calling it 200 times.
		for (int i = 0; i < 200; i++)
		{
			Singleton<PlayerModel>.instance.AddBossTrophy();
		}
		
	}
	
	void Button3Handler()
	{
		// Enum.GetValues walks every value declared in WeaponPartID, so a newly added part also
		// gets +10 without any change to this loop.
		foreach(WeaponPartID ID in System.Enum.GetValues(typeof(WeaponPartID)))
		{
			Singleton<WeaponModel>.instance.UpdateWeaponPartCountByOffset(ID, 10);
		}
	}
	void Button4Handler()
	{
		// The static flag is flipped first and the new value is pushed to MultiplayerController;
		// logging it at error level makes it stand out in the console.
		randomMatching = !randomMatching;
		MultiplayerController.instance.SetRandomMatching(randomMatching);
		Debug.LogError(randomMatching);
	}
	void Button5Handler()
	{
		Singleton<BossController>.instance.AddNewCustomBoss();
	}
	
	void Button6Handler()
	{
		Caching.CleanCache();
	}

	void Button7Handler()
	{
		// The current value is passed before it is inverted, so the argument alternates starting
		// with true.
		Singleton<WeaponModel>.instance.DO_NOT_USE_BuyAllWeapon(flipflop);
		flipflop = !flipflop;
	}

	void Button8Handler()
	{
		Singleton<PlayerModel>.instance.AddXP(500);
	}


	void Button9Handler()
	{


		string debugString = "GH:Buying ";


		// The message reads "GH:Buying [currency code]price,amount" for diamonds1; it goes to the
		// log and to an in-game notification before the purchase starts with PurchaseType.Unknown
		// and an empty last argument.
		debugString = debugString + "[" + Singleton<IAPModel>.instance.GetCurrencyCode() + "]" + Singleton<IAPModel>.instance.GetIAPPrice(IAPItem.diamonds1);
		debugString = debugString + "," + IAPModel.GetIAPAmount(IAPItem.diamonds1);
		Debug.Log(debugString);
		Singleton<NotificationModel>.instance.CreateNotification(debugString);
		Singleton<IAPModel>.instance.PurchaseIAP(IAPItem.diamonds1, PurchaseType.Unknown, "");

    }

	void Button10Handler()
	{
		Singleton<AdsModel>.instance.SubmitKiipMoment();
	}

	void Button11Handler()
	{
		
		Heyzap.HeyzapAds.ShowMediationTestSuite();
	}

	void Button12Handler()
	{
		// Kills whatever boss GetLocalBoss returns, going through BossController's test path.
		Singleton<BossController>.instance.TEST_KillBoss(Singleton<BossController>.instance.GetLocalBoss());
	}
	
	void Button13Handler()
	{
		Singleton<AdsModel>.instance.ShowFairyVideo();
	}
	
	void Button14Handler()
	{
		Debug.Log("ad id:"+GHPlugin.GetAdvertisingID());
		Singleton<AdsModel>.instance.ShowTapjoyOfferwall();
	}
	
	void Button15Handler()
	{
		Singleton<AdsModel>.instance.CheckTapjoyBalance();	
	}
	void Button16Handler()
	{
		Singleton<FairyController>.instance.TestFairy();
	}
	void Button17Handler()
	{
		// Runs the finisher on the boss closest to the world origin, then closes the main menu and
		// the options panel.
		Singleton<FinisherController>.instance.PerformFinisherSequence(Singleton<BossController>.instance.GetClosestBoss(Vector3.zero), true);
		Singleton<HUD>.instance.CloseMainMenu();
		CloseOptionsPanel();
	}
	void Button18Handler()
	{
		Singleton<AdsModel>.instance.ShowInterstitial();
	}
	void Button19Handler()
	{
		
		// Same purchase call as button 9 but for special1 with "test" as the last argument, and
		// without the log or notification.
		Singleton<IAPModel>.instance.PurchaseIAP(IAPItem.special1, PurchaseType.Unknown, "test");
		
	}

	void Button20Handler()
	{
		Singleton<IAPModel>.instance.TestAndroidIAP();
	}
	
	void Button21Handler()
	{
		Singleton<ObjectiveModel>.instance.ResetObjectives();
	}
	void Button22Handler()
	{
		Singleton<SecurityModel>.instance.LockPlayerOut();
		CloseOptionsPanel();
	}

	void Button23Handler()
	{
		// Destroys this whole debug panel, buttons included; the static randomMatching value is
		// kept.
		Destroy(gameObject);
	}

	void Button24Handler()
	{
		// Walks BossID values 2 through 184 inclusive by casting the loop counter; an ID with no
		// BossInfo is logged and skipped, and every found one is unlocked and logged, both at
		// error level.
		for(int i = 2; i <= 184; ++i)
		{
			BossID id = (BossID)i;
			BossInfo info = Singleton<BossModel>.instance.GetBossInfo(id);
			if(info == null)
			{
				Debug.LogError("bossInfo not found:"+i);
			}
			else
			{
				info.DONT_USE_YOU_USE_YOU_DIE();
				Debug.LogError("unlocking boss:" + id);
			}
		}
	}
	
	void Button25Handler()
	{
		Singleton<PanelModel>.instance.CreateNewWeaponNotificationPanel();
		CloseOptionsPanel();
	}

	void CloseOptionsPanel()
	{
		// Looks the panel up by the name Unity gives an instantiated copy of the OptionPanelPrefab
		// prefab; if several exist, Find returns only one of them.
		Destroy(GameObject.Find("OptionPanelPrefab(Clone)"));
	}
}
