/*
 * Tracks a schedule of two crown boss windows a day, read from SecurityModel's clock. The windows
 * start at morningBattleHour and eveningBattleHour and each lasts hoursCrownBossAvailable hours.
 * LoadSaveDict works out the current and next windows, then picks boss looks as indexes into
 * crownBossCustomizations based on when the last defeat happened. A kill goes through
 * VerifyCrownBossBeat, and the server reply picks one of three outcomes: reward, recorded defeat
 * without a reward, or only a return to the map. Availability, countdowns and schedule text all
 * come from currentCrownBossDate, nextCrownBossDate and lastDefeatedCrownBossDate.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class CrownBossModel : Singleton<CrownBossModel>, ISavable
{
	
	public	int		currentBossCustomization{get;private set;}
	public	int		nextBossCustomization{get;private set;}
	public	int		lastDefeatedBossCustomization{get;private set;}
	
	
	public  DateTime	currentCrownBossDate{get;private set;}
	public  DateTime	nextCrownBossDate{get;private set;}
	public  DateTime	lastDefeatedCrownBossDate{get;private set;}
	
	public bool			crownBossNotificationsEnabled{get;private set;}
	
	private bool 		initialized = false;
	
	/// <summary>
	/// Ten looks. The three customization indexes are positions in this array and must stay below
	/// its length.
	/// </summary>
	private BossInfo[] crownBossCustomizations = new BossInfo[]
	{
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		),
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		),
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		),
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		),
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		),
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		),
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		),
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		),
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		),
		new BossInfo(
			BossID.Custom,
		    SkinID.White,
			ClothingID.JoeOffice,
			ShoeID.JoeOffice,
			BeardID.JoeOffice,
			EyeID.JoeOffice,
			HairID.JoeOffice,
			NoseID.None,
			FaceBlemishID.None,
			HatID.CrownJoe,
			GlassesID.None,
			MouthID.JoeOffice,
			BossVoiceID.Default
		)
	};
	
	
	
	/// <summary>
	/// These three fields keep their defaults only until Initialize replaces them with server
	/// values.
	/// </summary>
	private int morningBattleHour = 9;
	
	
	private int eveningBattleHour = 18;
	
	
	private int hoursCrownBossAvailable = 2;
	
	
	
	/// <summary>
	/// Only the last defeat time (in ticks), the three indexes and the notification flag are saved.
	/// The window dates are worked out again on every load.
	/// </summary>
	public SaveDict GetSaveDict()
	{
		SaveDict saveData = new SaveDict();
	
		saveData.Add("lastDefeatedCrownBossDate", lastDefeatedCrownBossDate.Ticks);
		saveData.Add("currentBossCustomization", currentBossCustomization);
		saveData.Add("nextBossCustomization", nextBossCustomization);
		saveData.Add("lastDefeatedBossCustomization", lastDefeatedBossCustomization);
		saveData.Add("crownBossNotificationsEnabled", crownBossNotificationsEnabled);
		
		return saveData;
	}
	
	//also resets the model
	public void LoadSaveDict(SaveDict saveDict)
	{
		// Initialize runs first so the window hours below come from the server values.
		if(!initialized)
		{
			Initialize();
		}
		
		crownBossNotificationsEnabled = saveDict.GetValueOrDefault<bool>("crownBossNotificationsEnabled", crownBossNotificationsEnabled);
		
		
		DateTime secureTime = GetSecureNow();
		// With hours 9, 18 and 2: at 10:00 the current window is 9:00 and the next is 18:00. At
		// 14:00 the else branch makes 18:00 current and 9:00 tomorrow next. At 22:00 the hour is
		// 20 or more, so both dates move to tomorrow at 9:00 and 18:00.
		if((secureTime.Hour < morningBattleHour + hoursCrownBossAvailable) || (secureTime.Hour >= eveningBattleHour + hoursCrownBossAvailable))
		{
			currentCrownBossDate = new DateTime(secureTime.Year, secureTime.Month, secureTime.Day, morningBattleHour, 0, 0);
			nextCrownBossDate = new DateTime(secureTime.Year, secureTime.Month, secureTime.Day, eveningBattleHour, 0, 0);
			if(secureTime.Hour >= eveningBattleHour + hoursCrownBossAvailable)
			{
				currentCrownBossDate = currentCrownBossDate.AddDays(1);
				nextCrownBossDate = nextCrownBossDate.AddDays(1);
			}
		}
		else
		{	
			currentCrownBossDate = new DateTime(secureTime.Year, secureTime.Month, secureTime.Day, eveningBattleHour, 0, 0);
			nextCrownBossDate = new DateTime(secureTime.Year, secureTime.Month, secureTime.Day, morningBattleHour, 0, 0)+new TimeSpan(1,0,0,0);
		}
		
		//load last defeat time
		lastDefeatedCrownBossDate = new DateTime(saveDict.GetValueOrDefault<long>("lastDefeatedCrownBossDate", 0));
		
		//check if it was defeated in the current window
		if((currentCrownBossDate-lastDefeatedCrownBossDate).TotalHours < hoursCrownBossAvailable)
		{
			// The current window is already beaten, so the saved looks are kept unchanged.
			currentBossCustomization = saveDict.GetValueOrDefault<int>("currentBossCustomization", currentBossCustomization);
			nextBossCustomization = saveDict.GetValueOrDefault<int>("nextBossCustomization", nextBossCustomization);
			
			Debug.Log("Last crown battle completed was the currently available battle"+(lastDefeatedCrownBossDate-currentCrownBossDate));
		}
		//check if it was the morning before this evening
		else if(currentCrownBossDate.Hour == eveningBattleHour && lastDefeatedCrownBossDate.DayOfYear == currentCrownBossDate.DayOfYear)
		{
			// The look announced as next becomes the current one, and a new next look is rolled.
			currentBossCustomization = saveDict.GetValueOrDefault<int>("nextBossCustomization", nextBossCustomization);
			
			// The reroll only ends because the array has more than one entry.
			do{
				nextBossCustomization = UnityEngine.Random.Range(0, crownBossCustomizations.Length);
			}while(currentBossCustomization == nextBossCustomization);
			
			
			Debug.Log("Last crown battle completed was the morning before this evening");
		}
		//check if it was the evening right before this morning
		else if(currentCrownBossDate.Hour == morningBattleHour && lastDefeatedCrownBossDate.DayOfYear == currentCrownBossDate.DayOfYear-1)
		{
			currentBossCustomization = saveDict.GetValueOrDefault<int>("nextBossCustomization", nextBossCustomization);
			
			do{
				nextBossCustomization = UnityEngine.Random.Range(0, crownBossCustomizations.Length);
			}while(currentBossCustomization == nextBossCustomization);
		}
		//none of the above
		else
		{
			// The default of -1 matches no index, so the first roll always passes when nothing was
			// saved.
			lastDefeatedBossCustomization = saveDict.GetValueOrDefault<int>("lastDefeatedBossCustomization", -1);
			
			//ensure differ from last crown boss
			do{
				// Rerolls until the look differs from the last beaten one.
				currentBossCustomization = UnityEngine.Random.Range(0, crownBossCustomizations.Length);
			}while(currentBossCustomization == lastDefeatedBossCustomization);
							
			//ensure the next crown boss differs from the current one
			do{
				nextBossCustomization = UnityEngine.Random.Range(0, crownBossCustomizations.Length);
			}while(currentBossCustomization == nextBossCustomization);
		}
	}
	
	/// <summary>
	/// Runs once. Notifications default to on here, and a saved value read in LoadSaveDict then
	/// overrides that.
	/// </summary>
	public void Initialize()
	{
		if(initialized)
			return;
		
		crownBossNotificationsEnabled = true;
		
		morningBattleHour = ServerVarsModel.morningBattleHour;
		
		eveningBattleHour = ServerVarsModel.eveningBattleHour;
		
		hoursCrownBossAvailable = ServerVarsModel.hoursCrownBossAvailable;
		
		initialized = true;	
	}
	
	public void ClearLastDefeatTime()
	{
		if(GameModel.isTestMode)
		{
			Debug.Log("Resetting crown boss defeat");
			// Zero ticks makes the current window count as not defeated, so the boss can be fought
			// again. This only happens in test mode.
			lastDefeatedCrownBossDate = new DateTime(0);
		}
	}
	
	
	public void VerifyCrownBossBeat()
	{
		// There are three outcomes. A valid server reply rewards, a successful but invalid reply
		// records a defeat without a reward, and a failed request only returns to the map.
		ServerAPI.VerifyCrownBoss(delegate (ServerResponse response)
		{
			if(response.IsSuccess && response.GetBool("valid",false))
			{
				BeatCrownBoss();
			}
			else if(response.IsSuccess && !response.GetBool("valid",false))
			{
				BeatCrownBossNoReward();
			}
			else
			{
				BeatBossNoInternet();
			}
		});
	}
	
	public void BeatCrownBoss()
	{
		// Remembered so the next fresh roll in LoadSaveDict avoids this look.
		lastDefeatedBossCustomization = currentBossCustomization;
		
		DateTime currentTime = GetSecureNow();
		if(currentCrownBossDate.Hour == eveningBattleHour)
		{
			// lastDefeatedCrownBossDate still holds the previous defeat here, because it is
			// overwritten only at the end. For example, an evening win after a 10:15 defeat the
			// same day, with a 9:00 morning hour, pays the base plus the bonus diamonds.
			if( currentTime.Day == lastDefeatedCrownBossDate.Day &&
				currentTime.Month == lastDefeatedCrownBossDate.Month &&
				lastDefeatedCrownBossDate.Hour >= morningBattleHour &&
				lastDefeatedCrownBossDate.Hour < (morningBattleHour+2))
			{
				Singleton<PanelModel>.instance.CreateCrownBossRewardPanel(false, true);
				
				//give extra reward
				Singleton<PlayerModel>.instance.AddDiamond(ServerVarsModel.crownBossDiamond+ServerVarsModel.crownBossBonusDiamond);
			}
			else
			{
				Singleton<PanelModel>.instance.CreateCrownBossRewardPanel(false, false);
				
				//give normal reward
				Singleton<PlayerModel>.instance.AddDiamond(ServerVarsModel.crownBossDiamond);
			}
			
			
						
			
			
			
		}
		else
		{
			Singleton<PanelModel>.instance.CreateCrownBossRewardPanel(true, false);
			
			//give normal reward
			Singleton<PlayerModel>.instance.AddDiamond(ServerVarsModel.crownBossDiamond);
		}
		
		
		
		// Set after the bonus check so that check could see the previous defeat.
		lastDefeatedCrownBossDate = currentTime;
	}
	
	public void BeatCrownBossNoReward()
	{
		Debug.Log("cheater detected");
		
		
		Singleton<PanelModel>.instance.CreateAlertPanel(Singleton<LocalizationModel>.instance.GetLocalizedString("CROWN_BOSS_ERROR"), AlertPanelSize.Normal);
		
		
		// The defeat is recorded, so this window counts as used even though nothing is paid.
		lastDefeatedCrownBossDate = GetSecureNow();
		
		Singleton<MapController>.instance.LoadLastMap(false);
	}
	
	public void BeatBossNoInternet()
	{
		Debug.Log("no internet");
		
		Singleton<PanelModel>.instance.CreateAlertPanel(Singleton<LocalizationModel>.instance.GetLocalizedString("CROWN_BOSS_ERROR"), AlertPanelSize.Normal);
		
		// No defeat time is stored, so the window stays open for another attempt.
		Singleton<MapController>.instance.LoadLastMap(false);
	}
	
	
	/// <summary>
	/// Returns the time left until the open window closes. After a defeat it is the time until the
	/// next window, and otherwise the time until the current window starts.
	/// </summary>
	public TimeSpan GetCurrentTimeSpan()
	{
		
		
		if(IsCrownBossAvailable())
		{
			
			return (currentCrownBossDate.AddHours(hoursCrownBossAvailable) -
					GetSecureNow());
		}
		else if(IsCurrentCrownBossDefeated())
		{
			return (nextCrownBossDate - 
					 GetSecureNow());
		}
		else
		{
			return (currentCrownBossDate - 
					 GetSecureNow());
		}
	}
	
	public bool IsCrownBossAvailable()
	{
		// Open only strictly after the window start and before hoursCrownBossAvailable hours have
		// passed.
		TimeSpan timeSpan = GetSecureNow() - currentCrownBossDate;
		
		return (!IsCurrentCrownBossDefeated() && timeSpan.TotalHours < hoursCrownBossAvailable && timeSpan.TotalHours > 0);
	}
	
	/// <summary>
	/// Uses the same rule as the load check: a defeat at or after the window start, or within
	/// hoursCrownBossAvailable hours before it.
	/// </summary>
	public bool IsCurrentCrownBossDefeated()
	{
		if((currentCrownBossDate-lastDefeatedCrownBossDate).TotalHours < hoursCrownBossAvailable)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Builds two "start - end" lines, first for the current window and then for the next. For
	/// example, hour 9 with 2 hours gives "9AM - 11AM".
	/// </summary>
	public string GetTimesAvailableDescription()
	{
		string s = Singleton<LocalizationModel>.instance.GetLocalizedString("CROWN_BOSS_BE_HERE") + "\n";
		
		int hour = currentCrownBossDate.Hour;
		
		if(hour == 0)
		{
			s += "12AM";
		}
		else
		{
			// Hours above 12 lose 12 and get "PM", so 18 becomes "6PM".
			s += ((hour>12)?(hour-12).ToString():hour.ToString())+((hour>12)?"PM":"AM")+" - ";
		}
		
		
		hour += hoursCrownBossAvailable;
		
		if(hour == 0)
		{
			s += "12AM";
		}
		else
		{
			s += ((hour>12)?(hour-12).ToString():hour.ToString())+((hour>12)?"PM":"AM")+"\n";
		}
			
		hour = nextCrownBossDate.Hour;
		
		if(hour == 0)
		{
			s += "12AM";
		}
		else
		{
			s += ((hour>12)?(hour-12).ToString():hour.ToString())+((hour>12)?"PM":"AM")+" - ";
		}
		
		
		hour += hoursCrownBossAvailable;
		
		if(hour == 0)
		{
			s += "12AM";
		}
		else
		{
			s += ((hour>12)?(hour-12).ToString():hour.ToString())+((hour>12)?"PM":"AM")+"\n";
		}
		
		
		return s;
	}
	
	/// <summary>
	/// Returns the evening start hour followed by " - ". The reward panel puts this into its text.
	/// </summary>
	public string GetEveningTimeString()
	{
		int hour = eveningBattleHour;
		
		if(hour == 0)
		{
			return "12AM";
		}
		else
		{
			return ((hour>12)?(hour-12).ToString():hour.ToString())+((hour>12)?"PM":"AM")+" - ";
		}
	}
	
	
	
	/// <summary>
	/// Local notifications are registered again only when the toggle turns them on.
	/// </summary>
	public void ToggleCrownBossNotifications()
	{
		crownBossNotificationsEnabled = !crownBossNotificationsEnabled;
		
		if(crownBossNotificationsEnabled)
		{
			Singleton<LocalNotificationController>.instance.RegisterLocalNotifications();
		}
	}
	
	/// <summary>
	/// Throws if currentBossCustomization is outside the array.
	/// </summary>
	public BossInfo GetCurrentBossCustomization()
	{
		return crownBossCustomizations[currentBossCustomization];
	}
	
	/// <summary>
	/// Every time check in this class goes through this clock.
	/// </summary>
	private DateTime GetSecureNow()
	{
		return Singleton<SecurityModel>.instance.GetCurrentTime();
	}
	
	/// <summary>
	/// Requires a server-synced clock first, and shows an alert when it is missing. After that it
	/// only tests whether a window is open.
	/// </summary>
	public bool VerifyCrownBossBegin()
	{
		if(!Singleton<SecurityModel>.instance.IsSyncedToServer())
		{
			Singleton<PanelModel>.instance.CreateAlertPanel(Singleton<LocalizationModel>.instance.GetLocalizedString("CROWN_BOSS_NEEDS_INTERNET"), AlertPanelSize.Normal);
			return false;
		}
		if(IsCrownBossAvailable())
			return true;
		
		return false;
	}
}
