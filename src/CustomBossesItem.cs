/*
 * One selectable custom-boss slot. Init or the first Lock or Unlock points its LWF sprite at a
 * texture folder for its index. Lock shows a dimmed icon with a lock and a map label, and Unlock
 * shows the animated boss with its model name. A tap forwards the index to BossesPanel unless a
 * boss battle sequence is running. UnloadLWF and ReloadLWF drop and restore the animation, and the
 * reload only applies to unlocked slots.
 */
using UnityEngine;

public class CustomBossesItem : MonoBehaviour {
	
	public UIButton selectButton;
	
	public GameObject mainIcon;
	public GameObject selectorIcon;
	public GameObject lockIcon;
	public GameObject newIcon;
	
	public tk2dTextMesh itemName;
	
	/// <summary>
	/// Stays -1 until Init receives an index of 9 or less.
	/// </summary>
	public int indexNumber = -1;
	
	public BossLWFSprite lwf;
	
	private CustomBossState state = CustomBossState.None;
	
	/// <summary>
	/// Guards the folder append, which uses += and would otherwise stack segments, for example
	/// "3/3/".
	/// </summary>
	private bool lwfSet = false;
	
	void Start()
	{
		selectButton.AddInputDelegate(SelectedButtonClicked);
	}
	
	public void Init(int iIndex)
	{
		// Larger indexes are ignored entirely, so the slot keeps its previous index.
		if(iIndex <= 9)
		{
			indexNumber = iIndex;
			
			if(lwf != null && lwfSet == false)
			{
				lwf.animationTextureFolder += (indexNumber + "/");
				lwf.Initialize();
				lwfSet = true;
			}
		}
	}
	
	public void Unlock()
	{		
		gameObject.SetActive(true);
	
		state = CustomBossState.Unlocked;
		
		if(lwf != null)
		{
			if(lwfSet == false)
			{
				lwf.animationTextureFolder += (indexNumber + "/");
				lwf.Initialize();
				lwfSet = true;
			}
			lwf.Activate();
			// The sheet is set half a second later, and only if the sprite is active and enabled
			// by then.
			Invoke("UpdateLWF", 0.5f);
		}
			
		tk2dSprite mainIconSprite = mainIcon.GetComponent<tk2dSprite>();
		
		Color tempColor = mainIconSprite.color;
		tempColor.a = 1.0f;
		mainIconSprite.color = tempColor;
		
		mainIcon.SetActive(false);
		
		selectorIcon.SetActive(false);
		lockIcon.SetActive(false);
		
		itemName.text = Singleton<BossModel>.instance.GetCustomBoss(indexNumber).bossName;
	}
	
	public void Lock()
	{
		gameObject.SetActive(true);
		
		state = CustomBossState.Locked;
		
		if(lwf != null)
		{
			if(lwfSet == false)
			{
				lwf.animationTextureFolder += (indexNumber + "/");
				lwf.Initialize();
				lwfSet = true;
			}
			lwf.Deactivate();
		}
			
		mainIcon.SetActive(true);
					
		tk2dSprite mainIconSprite = mainIcon.GetComponent<tk2dSprite>();
		
		Color tempColor = mainIconSprite.color;
		tempColor.a = 0.5f;
		mainIconSprite.color = tempColor;
		
		selectorIcon.SetActive(false);
		
		lockIcon.SetActive(true);
		
		// Labels are 1-based, so index 0 reads "Map 1".
		itemName.text = "Map " + (indexNumber + 1);
	}
	
	public void Hide()
	{
		state = CustomBossState.Hidden;
		gameObject.SetActive(false);
	}
	
	private void SelectedButtonClicked(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			// While a battle sequence runs, the tap only shows a notification and selects nothing.
			if (Singleton<BossBattleController>.instance.isDoingBattleSequence)
			{
				Singleton<NotificationModel>.instance.CreateNotification(Singleton<LocalizationModel>.instance.GetLocalizedString("CUSTOMIZATION_LOCKED_BOSS_BATTLE"));
				return;
			}
			
			Singleton<BossesPanel>.instance.ClickOnCustom(indexNumber);
		}
	}
	
	public void Selector(bool iShow)
	{
		selectorIcon.SetActive(iShow);
	}
	
	public void NewIcon(bool iShow)
	{
		newIcon.SetActive(iShow);
	}
	
	public void UpdateName(string iName)
	{
		itemName.text = iName;
	}
	
	public void UpdateLWF()
	{
		if(lwf != null && lwf.isActiveAndEnabled)
		{
			// Sheet numbers are 1-based, so index 2 uses sheet 3.
			lwf.SetCustomBossSheet(indexNumber +1);
		}
	}
	
	public void UnloadLWF()
	{
		lwf.Deactivate();
	}
	
	public void ReloadLWF()
	{
		// Locked and hidden slots stay unloaded.
		if(state == CustomBossState.Unlocked)
		{
			lwf.gameObject.SetActive(true);
			lwf.Activate();
			UpdateLWF();
		} 
	}
}
