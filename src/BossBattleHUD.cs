/*
 * Displays the boss name, HP and remaining time, shrinking each bar's x scale in proportion. The
 * controller calls InitializeBattleHUD once and then UpdateBossBattleUI each frame.
 */
using UnityEngine;

public class BossBattleHUD : MonoBehaviour 
{
	public tk2dSprite barContainer;
	public tk2dSprite bg1;
	public tk2dSprite bg2;
	
	public tk2dSprite hpBar;
	public tk2dSprite timerBar;
	
	public tk2dTextMesh bossName;
	public tk2dTextMesh timerText;
	
	private float maxHPBarScale;
	private float maxTimerBarScale;
	
	private float maxHP;
	private float maxTime;
	
	void Awake()
	{
		// The prefab's starting widths count as full bars.
		maxHPBarScale = hpBar.scale.x;
		maxTimerBarScale = timerBar.scale.x;
		
		if (GameModel.IsIPad())
		{
			transform.position -= Vector3.up * 2;
		}
	}
	
	public void InitializeBattleHUD(string bossName, float maxHP, float maxTime)
	{
		this.maxHP = maxHP;
		this.maxTime = maxTime;
		this.bossName.text = bossName;
		
		SetTimerText(maxTime);
		
		hpBar.scale = new Vector3(maxHPBarScale, 1);
		timerBar.scale = new Vector3(maxTimerBarScale, 1);
	}
	
	public void UpdateBossBattleUI(float hpLeft, float timeLeft)
	{
		SetTimerText(timeLeft);
		
		// For example, 50 HP left of 100 gives a bar at half its full width.
		hpBar.scale = new Vector3((hpLeft/maxHP) * maxHPBarScale, 1);
		timerBar.scale = new Vector3((timeLeft/maxTime) * maxTimerBarScale, 1);
	}
	
	
	private void SetTimerText(float timeLeft)
	{
		// Formats seconds with two digits on each side and a colon, so 7.5 shows as 07:50.
		timerText.text = timeLeft.ToString("00.00").Replace('.', ':');
	}
	
	public void DisplayBar(bool isDisplay)
	{
		barContainer.gameObject.SetActive(isDisplay);
	}
}
