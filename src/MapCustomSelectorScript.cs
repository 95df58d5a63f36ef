/*
 * Drives a three-button popup that picks which building stage a custom boss is fought on.
 * InitializeButtons must run after the selector has a parent. It records each stage, marks locked
 * stages with a lock and a disabled button, and sets each icon. It then places the panel above its
 * parent and pulls it back inside the HUD camera's view. Each button spawns the selected custom
 * boss and then loads that button's stage.
 */
using UnityEngine;

public class MapCustomSelectorScript : MonoBehaviour {

    public tk2dSprite stageIcon1;
    public GameObject lockIcon1;
    public tk2dUIItem stageButton1;
    private StageID stage1;

    public tk2dSprite stageIcon2;
    public GameObject lockIcon2;
    public tk2dUIItem stageButton2;
    private StageID stage2;

    public tk2dSprite stageIcon3;
    public GameObject lockIcon3;
    public tk2dUIItem stageButton3;
    private StageID stage3;
    
    /// <summary>
    /// Margins kept between the panel centre and the screen edge, 2 units sideways and 0.75 units
    /// vertically; locals of the same names below hold the camera's half extents.
    /// </summary>
    private float width = 2f;
    private float height = 0.75f;
    /// <summary>
    /// Offset from the parent's position where the panel opens.
    /// </summary>
    private Vector3 defaultPosition = new Vector3(0f, 2f, -0.8f);
	
	void Start(){
		stageButton1.OnClick += StageButton1Pressed;
		stageButton2.OnClick += StageButton2Pressed;
		stageButton3.OnClick += StageButton3Pressed;
	}

    public void InitializeButtons(StageID stage1, StageID stage2, StageID stage3) {
        this.stage1 = stage1;
        
        StageInfo stageInfo = Singleton<StageModel>.instance.GetStageInfo(stage1);
        if (stageInfo != null) {
            // A locked stage keeps its icon but shows the lock, and its button stops taking
            // clicks.
            if (stageInfo.IsLocked()) {
                lockIcon1.SetActive(true);
                stageButton1.enabled = false;
            } else {
                lockIcon1.SetActive(false);
                stageButton1.enabled = true;
            }
            
            // Icon sprite names use the stage's numeric id, e.g. stage 7 uses StageIconStage7.
            string stageIconName = "StageIconStage" + ((int) stageInfo.stageID).ToString();
            stageIcon1.SetSprite(stageIconName);
        }
        
        this.stage2 = stage2;
        
        stageInfo = Singleton<StageModel>.instance.GetStageInfo(stage2);
        if (stageInfo != null) {
            if (stageInfo.IsLocked()) {
                lockIcon2.SetActive(true);
                stageButton2.enabled = false;
            } else {
                lockIcon2.SetActive(false);
                stageButton2.enabled = true;
            }
            
            string stageIconName = "StageIconStage" + ((int) stageInfo.stageID).ToString();
            stageIcon2.SetSprite(stageIconName);
        }
        
        this.stage3 = stage3;
        
        stageInfo = Singleton<StageModel>.instance.GetStageInfo(stage3);
        if (stageInfo != null) {
            if (stageInfo.IsLocked()) {
                lockIcon3.SetActive(true);
                stageButton3.enabled = false;
            } else {
                lockIcon3.SetActive(false);
                stageButton3.enabled = true;
            }
            
            string stageIconName = "StageIconStage" + ((int) stageInfo.stageID).ToString();
            stageIcon3.SetSprite(stageIconName);
        }
        
        // Needs a parent; the panel is first placed at the unclamped spot.
        Vector3 modifiedDefaultPosition = defaultPosition + gameObject.transform.parent.position;
        transform.position = modifiedDefaultPosition;
        
        //check if this panel needs to be moved because of the height of the screen
        float height = Singleton<HUD>.instance.hudCamera.orthographicSize;
        // The orthographic size is half the visible height and bounds yDiff, the panel's height
        // above the HUD centre. E.g. size 5 and yDiff 4.6 give 4.6 + 0.75 = 5.35, so the panel
        // moves down 0.35.
        Vector3 hudPosition = Singleton<HUD>.instance.transform.position; 
        float yDiff = modifiedDefaultPosition.y - hudPosition.y;
        
        if (yDiff + this.height > height) {
            modifiedDefaultPosition.y -= (yDiff + this.height - height);
        }
        
        //check if this panel needs to be moved because of the width of the screen
        float width = height * Singleton<HUD>.instance.hudCamera.aspect;
        // Half the visible width is the half height times the aspect ratio. E.g. half width 7.5
        // and xDiff -6.5 give -6.5 - 2 = -8.5 < -7.5, so x is reduced by -1, which moves it right
        // by 1.
        float xDiff = modifiedDefaultPosition.x - hudPosition.x;
            
        if (xDiff + this.width > width) {
            modifiedDefaultPosition.x -= (xDiff + this.width - width);
        } else if (xDiff - this.width < -width) {
            modifiedDefaultPosition.x -= (xDiff - this.width + width);
        }
        
        // The target handed over is the clamped spot relative to the parent, with a duration of
        // 0.2.
        GHTool.MoveTo(gameObject, modifiedDefaultPosition-transform.parent.position, 0.2f);
    }
    
    private void StageButton1Pressed() {
        // An index of -1 means no custom boss is selected, and boss 1 is used. Any other index is
        // zero-based and shifted by one, e.g. 0 spawns boss 1. The boss is spawned before the
        // stage loads; the other two buttons do the same.
        int selectedBossIndex = Singleton<BossesPanel>.instance.currentCustomBossIndex;
        if (selectedBossIndex == -1) {
            Singleton<BossController>.instance.SpawnCustomBoss(1, Singleton<AccountModel>.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP, 0);
        } else {
            Singleton<BossController>.instance.SpawnCustomBoss(selectedBossIndex + 1, Singleton<AccountModel>.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP, 0);
        }  
        
        Singleton<StageController>.instance.LoadStage(stage1);
    }
    
    private void StageButton2Pressed() {
        int selectedBossIndex = Singleton<BossesPanel>.instance.currentCustomBossIndex;
        if (selectedBossIndex == -1) {
            Singleton<BossController>.instance.SpawnCustomBoss(1, Singleton<AccountModel>.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP, 0);
        } else {
            Singleton<BossController>.instance.SpawnCustomBoss(selectedBossIndex + 1, Singleton<AccountModel>.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP, 0);
        }  
        
        Singleton<StageController>.instance.LoadStage(stage2);
    }
    
    private void StageButton3Pressed() {
        int selectedBossIndex = Singleton<BossesPanel>.instance.currentCustomBossIndex;
        if (selectedBossIndex == -1) {
            Singleton<BossController>.instance.SpawnCustomBoss(1, Singleton<AccountModel>.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP, 0);
        } else {
            Singleton<BossController>.instance.SpawnCustomBoss(selectedBossIndex + 1, Singleton<AccountModel>.instance.loginName, Vector3.zero, BossScript.DEFAULT_MAX_HP, 0);
        }  
        
        Singleton<StageController>.instance.LoadStage(stage3);
    }
}
