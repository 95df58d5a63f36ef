/*
 * Alert panel that offers to pay in diamonds for an item the player lacks coins for. One of four
 * Initialize methods sets the panel type, the diamond cost and the description, for a weapon, a
 * boss customization, hearts or an edit. The buy button then charges diamonds through PlayerModel,
 * logs the spend and hands completion to the model or panel matching that type. An Initialize call
 * has to come before the button is pressed, because fpt, diamondCost and the purchase details are
 * read in the handler.
 */
using UnityEngine;

public class CoinFundingPanel : AlertPanelScript
{
    // Variables
    public tk2dUIItem buyButton;
    public tk2dTextMesh coinTitle;
    public tk2dTextMesh coinDec;
    public tk2dTextMesh diamondsText;

    public tk2dSprite wantToBuyIcon;

    private WeaponID weaponID;
    private BossCustomizationCategory category;

    /// <summary>
    /// Set by each Initialize method to one hundredth of the coin price, truncated, with a minimum
    /// of 1.
    /// </summary>
    private int diamondCost = 1;
    private int customization = -1;

    /// <summary>
    /// Passed with itemName to HaveEnoughDiamond; only the weapon and customization setups change
    /// them, so heart and edit purchases keep Unknown and an empty name.
    /// </summary>
    private PurchaseType purchaseType = PurchaseType.Unknown;
    private string itemName = string.Empty;

    private GameObject currentIconCollection;

    private WeaponPanelItem weaponItem;
    /// <summary>
    /// Chooses which completion call BuyButtonHandler makes after a successful charge.
    /// </summary>
    private FundingPanelType fpt;

    // Use this for initialization
    protected override void Start()
    {
        // Setup text
        Singleton<LocalizationModel>.instance.SetFont(coinTitle);
        coinTitle.text = Singleton<LocalizationModel>.instance.GetLocalizedString("NEED_MORE_COINS");

        // Registering handlers
        if (buyButton != null)
        {
            buyButton.OnClick += BuyButtonHandler;
        }

        // Call base Start()
        base.Start();
    }

    /// <summary>
    /// Reads the weapon from the panel item, prices it from WeaponModel's unlockCost and fills the
    /// description with the localized weapon name.
    /// </summary>
    public void InitializeWeaponPanel(WeaponPanelItem iWeapon)
    {
        fpt = FundingPanelType.Weapon;
        weaponItem = iWeapon;
        weaponID = weaponItem.weapon;
        purchaseType = PurchaseType.CoinWeapon;
        itemName = weaponID.ToString();


        // Calculating cost - 0.01 of the coin cost (2000 coins = 20 diamonds)
        WeaponInfo weaponInfo = Singleton<WeaponModel>.instance.GetWeaponInfo(weaponID);
        // The cast truncates: 2000 coins costs 20 diamonds, 150 coins gives 1.5 and becomes 1, and
        // 50 coins gives 0, which the clamp raises to 1.
        diamondCost = (int)(0.01f * weaponInfo.unlockCost);
        if (diamondCost < 1)
        {
            diamondCost = 1;
        }

        // Diamond text uncolored
        diamondsText.text = diamondCost.ToString();


        // Coin Dec Text
        LocalizationModel instance = Singleton<LocalizationModel>.instance;
        instance.SetFont(coinDec);

        string rawText = instance.GetLocalizedString("COIN_FUNDING_DEC");
        string weaponText = instance.GetLocalizedString(weaponID.ToString() + "_WEAPON");

        // The part of the localized text from '<' to '>' is swapped for the weapon name; a string
        // with no '<' makes Substring(0, -1) throw. The ^C codes with eight hex digits are
        // tk2dTextMesh inline colors, switching between body color and highlight color around the
        // name.
        rawText = "^C443036ff" + rawText.Substring(0, rawText.IndexOf("<")) + "^Cf6dd4eff" + weaponText + " ^C443036ff" + rawText.Substring(rawText.IndexOf(">") + 1);
        coinDec.text = rawText;

    }

    /// <summary>
    /// Loads the category's icon atlas first, because the SetSprite call through
    /// GetCurrentCollectionData reads currentIconCollection. It then prices the item from
    /// unlockPrice and names it as category and index joined by a dot.
    /// </summary>
    public void InitializeCustomizationPanel(BossCustomizationCategory iCategory, int iCustomization)
    {
        fpt = FundingPanelType.Customization;
        category = iCategory;
        customization = iCustomization;

        // Sanity
        BossCustomizationInfo info = Singleton<BossCustomizationModel>.instance.GetCustomizationInfo(iCategory, iCustomization);
        // A non-coin unlock type is only logged; setup goes on using unlockPrice.
        if (info.unlockType != CustomizationUnlockType.Coin)
        {
            Debug.LogError("ERROR: The unlock type is not coins");
        }

        // Load atlas
        LoadCustomizationAtlas(iCategory);


        // Calculating cost - 0.01 of the coin cost (2000 coins = 20 diamonds)
        diamondCost = (int)(0.01f * info.unlockPrice);
        if (diamondCost < 1)
        {
            diamondCost = 1;
        }

        // Diamond text uncolored
        diamondsText.text = diamondCost.ToString();

        // Setting wantToBuyIcon
        string customizationName = Singleton<BossCustomizationModel>.instance.GetCustomizationName(iCategory, iCustomization);
        purchaseType = PurchaseType.Customization;
        itemName = iCategory + "." + iCustomization;
        wantToBuyIcon.SetSprite(GetCurrentCollectionData(), customizationName);



        // Coin Dec Text
        LocalizationModel instance = Singleton<LocalizationModel>.instance;
        instance.SetFont(coinDec);

        string rawText = instance.GetLocalizedString("COIN_FUNDING_DEC");
        // The localization key is the customization name, an underscore and the category name in
        // upper case.
        string customizationText = instance.GetLocalizedString(customizationName + "_" + category.ToString().ToUpper());

        rawText = "^C443036ff" + rawText.Substring(0, rawText.IndexOf("<")) + "^Cf6dd4eff" + customizationText + " ^C443036ff" + rawText.Substring(rawText.IndexOf(">") + 1);
        instance.SetFont(coinDec);
        coinDec.text = rawText;
    }
    /// <summary>
    /// Prices hearts from a coin amount supplied by the caller, using the same one-hundredth rule,
    /// under a fixed description.
    /// </summary>
    public void InitializeHeartPanel(int iCoinForHeart)
    {
        fpt = FundingPanelType.Heart;

        LocalizationModel instance = Singleton<LocalizationModel>.instance;
        instance.SetFont(coinDec);
        coinDec.text = instance.GetLocalizedString("HEART_FUNDING_DEC");

        // Calculating cost - 0.01 of the coin cost (2000 coins = 20 diamonds)
        diamondCost = (int)(0.01f * iCoinForHeart);
        if (diamondCost < 1)
        {
            diamondCost = 1;
        }

        // Diamond text uncolored
        diamondsText.text = diamondCost.ToString();
    }
    /// <summary>
    /// Same as the heart setup, with the edit description and the Paint panel type.
    /// </summary>
    public void InitializeEditPanel(int iCoinNeeded)
    {
        fpt = FundingPanelType.Paint;

        LocalizationModel instance = Singleton<LocalizationModel>.instance;
        instance.SetFont(coinDec);
        coinDec.text = instance.GetLocalizedString("EDIT_FUNDING_DEC");

        // Calculating cost - 0.01 of the coin cost (2000 coins = 20 diamonds)
        diamondCost = (int)(0.01f * iCoinNeeded);
        if (diamondCost < 1)
        {
            diamondCost = 1;
        }

        // Diamond text uncolored
        diamondsText.text = diamondCost.ToString();

    }

    // Handler functions for buttons
    private void BuyButtonHandler()
    {
        if (playClickSound)
            AudioController.instance.PlaySound(SoundEnum.soundPurchase, null, 1);

        // coin funding
        if (Singleton<PlayerModel>.instance.HaveEnoughDiamond(diamondCost, true,
            purchaseType, itemName))
        {
            // take out the diamonds
            Singleton<PlayerModel>.instance.AddDiamond(-diamondCost);

            // Add to DB
            Singleton<AnalyticsModel>.instance.LogPurchaseItem("Coins", ResourceType.Diamond,
                                                diamondCost, 1);

            // Reached only after the diamonds were deducted and the spend was logged.
            switch (fpt)
            {
                case FundingPanelType.Weapon:
                    Singleton<WeaponModel>.instance.BoughtThoughPanel(weaponItem);
                    break;

                case FundingPanelType.Customization:
                    Singleton<BossesPanel>.instance.BoughtThoughPanel(category, customization);
                    break;

                case FundingPanelType.Heart:
                    Singleton<PlayerModel>.instance.BoughtHeartsThoughPanel();
                    break;

                case FundingPanelType.Paint:
                    Singleton<HUD>.instance.weaponCustomizationPanel.BoughtCustomizationThoughPanel();
                    break;

            }
            
        }

        // The panel closes whether or not the purchase went through.
        SmallCloseButtonHandler();
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    /// <summary>
    /// Loads the category's sprite collection prefab and its atlas0 texture from Resources, using
    /// paths of the form Collections/Boss&lt;Category&gt;IconCollection Data/..., and puts the
    /// texture on the collection's first material.
    /// </summary>
    private void LoadCustomizationAtlas(BossCustomizationCategory iCategory)
    {
        string bossCategoryString = "Boss" + iCategory.ToString() + "IconCollection";
        currentIconCollection = Resources.Load("Collections/" + bossCategoryString + " Data/" + bossCategoryString) as GameObject;
        Texture bossIconTexture = Resources.Load("Collections/" + bossCategoryString + " Data/atlas0") as Texture;
        currentIconCollection.GetComponent<tk2dSpriteCollectionData>().materials[0].mainTexture = bossIconTexture;
    }

    private void UnloadCurrentCustomizationAtlas()
    {
        Resources.UnloadAsset(currentIconCollection.GetComponent<tk2dSpriteCollectionData>().materials[0].mainTexture);
        currentIconCollection = null;
    }

    /// <summary>
    /// Returns null when the loaded prefab has no collection component; LoadCustomizationAtlas must
    /// have run first, or currentIconCollection is null and the GetComponent call throws.
    /// </summary>
    private tk2dSpriteCollectionData GetCurrentCollectionData()
    {
        tk2dSpriteCollectionData collectionData = null;
        if (currentIconCollection.GetComponent<tk2dSpriteCollectionData>())
        {
            collectionData = currentIconCollection.GetComponent<tk2dSpriteCollectionData>();
        }
        return collectionData;
    }
}
