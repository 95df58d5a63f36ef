/*
 * Builds one cell of a boss customization menu. Initialize records which category and
 * customization the cell stands for, writes its number and localized texts, and then either hides
 * the buy button for unlocked entries or fills in the price and currency icon for locked ones.
 * Taps on the cell or on its buy button are passed to BossesPanel.instance, and the buyIcon's
 * active state decides what is passed. Start subscribes to the language-changed event and
 * OnDestroy removes that subscription, so the texts are rebuilt on every language switch. Icons
 * are set through LoadImage and replaced with a white pixel by UnloadImage.
 */
using System;
using UnityEngine;

public class BossesItem : MonoBehaviour
{
    public tk2dSprite mainIcon;
    public tk2dSprite headIcon;

    /// <summary>
    /// Only Initialize writes these two properties, and the click handlers and UpdateLocalization
    /// read them, so they hold default values until Initialize runs.
    /// </summary>
    public BossCustomizationCategory category { get; private set; }
    public int customization { get; private set; }

    public UIButton selectButton;
    public UIButton buyButton;

    public GameObject buyIcon;
    public GameObject selectorIcon;
    public GameObject lockedIcon;
    public GameObject newIcon;
    public GameObject buyButtonCostIcon;

    public tk2dTextMesh itemNum;
    public tk2dTextMesh buyButtonCost;
    public tk2dTextMesh buyButtonTitle;
    public tk2dTextMesh itemName;

    private void Start()
    {
        selectButton.AddInputDelegate(SelectedButtonClicked);

        buyButton.AddInputDelegate(BuyButtonClicked);


        // GameController.instance must already exist when Start runs; the matching removal in
        // OnDestroy stops the event from calling into a destroyed cell.
        GameController.instance.LanguageChangedDelegate += UpdateLocalization;
    }

    /// <summary>
    /// This is a private instance method with no parameters, not Unity's static Object.Destroy; its
    /// only job is to remove the language subscription.
    /// </summary>
    private void Destroy()
    {
        GameController.instance.LanguageChangedDelegate -= UpdateLocalization;
    }

    private void OnDestroy()
    {
        Destroy();
    }

    public void Initialize(int iItemNum, BossCustomizationInfo iInfo)
    {
        category = iInfo.categoryID;
        customization = iInfo.customizationID;

        // Adding string.Empty turns the int into its text, so 3 becomes "3".
        itemNum.text = iItemNum + string.Empty;

        // The Language argument is never read by UpdateLocalization, which takes its fonts and
        // strings from LocalizationModel's current state.
        UpdateLocalization(Language.English);

        if (iInfo.isUnlocked)
        {
            Unlocked();
        }
        else
        {
            // For a locked entry only the price and icon are filled in, and the buy button's
            // visibility is left unchanged.
            LockedBy(iInfo.unlockType, iInfo.unlockPrice);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Unlocked()
    {
        ShowBuyButton(false);
    }

    public void LockedBy(CustomizationUnlockType iType, int iPrice)
    {
        string icon = string.Empty;
        string cost = string.Empty;

        // An unlock type other than these three leaves icon and cost as empty strings, and both
        // are still passed on below.
        switch (iType)
        {
			case CustomizationUnlockType.Coin:
				icon = "goldIcon";
				buyButtonCost.font = LocalizationModel.instance.GetFontData(LocalizationModel.GHFont.CooperGoldCoin);
				cost = iPrice + string.Empty;
				break;

			case CustomizationUnlockType.Diamond:
				icon = "diamondIcon";
				buyButtonCost.font = LocalizationModel.instance.GetFontData(LocalizationModel.GHFont.BlueDiamond);
				cost = iPrice + string.Empty;
				break;

			case CustomizationUnlockType.Trophy:
				icon = "BossTrophyIcon";
				buyButtonCost.font = LocalizationModel.instance.GetFontData(LocalizationModel.GHFont.RobotoWhite);
				// Trophy unlocks show progress instead of a price, so 4 trophies owned against a
				// price of 10 displays "4 / 10".
				cost = PlayerModel.instance.bossTrophies + " / " + iPrice;
				break;
        }

        GHTool.ChangeSprite(buyButtonCostIcon, icon);

        buyButtonCost.text = cost;
    }

    public void ShowBuyButton(bool iShow)
    {
        buyButton.gameObject.SetActive(iShow);

        buyButtonTitle.text = LocalizationModel.instance.GetLocalizedString("BUY");
    }

    public void ShowBuyIcon(bool iShow)
    {
        buyIcon.SetActive(iShow);
    }

    public void ShowNewIcon(bool iShow)
    {
        newIcon.SetActive(iShow);
    }

    public void ShowSelector(bool iShow)
    {
        selectorIcon.SetActive(iShow);
    }

    public void ShowLockedIcon(bool iShow)
    {
        lockedIcon.SetActive(iShow);
    }

    private void SelectedButtonClicked(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // The third ClickOn argument is true when buyIcon is inactive and false when it is
            // shown.
            if (!buyIcon.activeSelf)
            {
                BossesPanel.instance.ClickOn(category, customization, true);
            }
            else
            {
                BossesPanel.instance.ClickOn(category, customization, false);
            }
        }
    }

    private void BuyButtonClicked(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // activeInHierarchy also requires every parent to be active, unlike the activeSelf
            // check in SelectedButtonClicked, so a tap does nothing while the buy icon is hidden.
            if (buyIcon.activeInHierarchy)
            {
                BossesPanel.instance.WantToBuy(category, customization);
            }
        }
    }

    public void LoadImage(tk2dSpriteCollectionData iData, BossCustomizationCategory iCategory, string iSpriteName)
    {
        // The sprite names come from the category enum's name, so category Hat with sprite name
        // "02" loads "Icon_Hat_02" and "Icon_Hat_HEAD".
        mainIcon.SetSprite(iData, "Icon_" + iCategory + "_" + iSpriteName);
        headIcon.SetSprite(iData, "Icon_" + iCategory + "_HEAD");
    }

    public void UnloadImage()
    {
		// Both sprites switch to the shared white pixel collection, so neither one still points at
		// the collection passed to LoadImage.
		mainIcon.SetSprite (GameModel.instance.whitePixelCollection, "whitepixel");
		headIcon.SetSprite (GameModel.instance.whitePixelCollection, "whitepixel");
    }

    public void UpdateLocalization(Language iLanguage)
    {
        var lModel = LocalizationModel.instance;

        lModel.SetFont(buyButtonTitle, false);
        lModel.SetFont(itemName, false);

        buyButtonTitle.text = lModel.GetLocalizedString("BUY");

        string name = string.Empty;

        // The customization int is cast to the category's own enum, which makes name the member's
        // name, or the number as text if no member has that value. A category outside these ten
        // leaves name empty, and the key becomes "_" plus the category in upper case.
        switch(category)
        {
        case BossCustomizationCategory.Beard:
            name += (BeardID)customization;
            break;
        case BossCustomizationCategory.Clothes:
            name += (ClothingID)customization;
            break;
        case BossCustomizationCategory.Eye:
            name += (EyeID)customization;
            break;
        case BossCustomizationCategory.Glasses:
            name += (GlassesID)customization;
            break;
        case BossCustomizationCategory.Hair:
            name += (HairID)customization;
            break;
        case BossCustomizationCategory.Hat:
            name += (HatID)customization;
            break;
        case BossCustomizationCategory.Mouth:
            name += (MouthID)customization;
            break;
        case BossCustomizationCategory.Nose:
            name += (NoseID)customization;
            break;
        case BossCustomizationCategory.Shoe:
            name += (ShoeID)customization;
            break;
        case BossCustomizationCategory.Skin:
            name += (SkinID)customization;
            break;
        }

        // Every category's "None" member shares one key. Any other value gets the category
        // appended, so a Hat member named Cap looks up "Cap_HAT".
        if (name.Equals("None"))
        {
            name = "None_WeaponCustomization";
        }
        else
        {
            name = name + "_" + category.ToString().ToUpper();
        }

        itemName.text = lModel.GetLocalizedString(name);
    }
}
