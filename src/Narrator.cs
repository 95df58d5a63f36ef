/*
 * Drives an on-screen narrator speech bubble and the scripted tutorials that use it. Messages
 * enter through PlayMessage, either as IDs checked against NarratorModel or as raw strings paired
 * with a TextMessage ID, and wait in narratorMessages, whose first entry is the one being shown.
 * setTextToNextMessage positions the narrator and starts a coroutine that types the text out,
 * while speechBubbleButtonDelegate, the Update timeout and RemoveMessage advance the queue.
 * Tutorial coroutines are started from the level-up, boss, weapon and menu events hooked in Start;
 * they alternate queued messages with highlighted objects and poll flags set by button handlers.
 * While closeImmunity is set the queue cannot advance, so tutorials clear it just before each
 * RemoveMessage and set it again afterwards.
 */
using UnityEngine;
using Enum = System.Enum;
using System.Collections;
using System.Linq;
using System.Collections.Generic;


/// <summary>
/// Start and the show and hide paths use bubbleButton, bubbleGO, bubbleText and bubbleSprite
/// without null checks, so these must be assigned; hud is looked up by name when left empty.
/// </summary>
public class Narrator : MonoBehaviour {

	/// <summary>
	/// Found by the GameObject name HUD in Start when unassigned; most tutorial paths dereference
	/// it without checking.
	/// </summary>
	public HUD hud;

	public tk2dBaseSprite bubbleSprite;
	public tk2dUIItem bubbleButton;
	public tk2dTextMesh bubbleText;
	public GameObject bubbleGO;

	/// <summary>
	/// Optional; when set, it plays the Talk clip while text types out and Silence half a second
	/// after the last character.
	/// </summary>
	public tk2dSpriteAnimator bossHeadAnimation;

	/// <summary>
	/// Instantiated on demand by HighlightObject and UseArrowNow; a null prefab means no blocker or
	/// arrow is created.
	/// </summary>
	public GameObject tutorialBlockerPrefab;
	public GameObject tutorialArrowPrefab;

	public float fadeInTime = .2f;
	/// <summary>
	/// Passed to HideThis when the queue runs empty after a dismissal.
	/// </summary>
	public float fadeOutTime = .4f;

	/// <summary>
	/// World z given to highlighted objects; the blocker is spawned at -28.5 and the arrow at
	/// -30.1, so the target sits between the blocker and the arrow along z.
	/// </summary>
	private float highlightZ = -30;

	/// <summary>
	/// Start sets both normalZ and inFrontZ from GHConst.NARRATOR_Z, so Chatter messages and other
	/// types currently end at the same z.
	/// </summary>
	private float normalZ;		
	private float inFrontZ;	
	/// <summary>
	/// Local y used for the IDs in mesagesThatAppearBottomScreen; Start lowers it to -5.6 on iPad.
	/// </summary>
	private float bottomY = -4.2f;
	/// <summary>
	/// Local y for every other message; on iPad Start replaces any inspector value with 3.4.
	/// </summary>
	public float normalY = 3.91f;
	public float narratorX = -.218f;

	/// <summary>
	/// Seconds a bubble stays before Update dismisses it as if tapped; weapon-collected IDs start
	/// their timer at half this, so with 5 they stay about 2.5 s.
	/// </summary>
	public float maxTimeMessageStay = 5;
	
	/// <summary>
	/// ID last put on screen; speechBubbleButtonDelegate removes this ID from the queue and counts
	/// it as seen.
	/// </summary>
	private NarratorMessageID currentMessage;
	
	/// <summary>
	/// IDs that setTextToNextMessage places at bottomY instead of normalY, found by a linear
	/// search.
	/// </summary>
	private NarratorMessageID[] mesagesThatAppearBottomScreen = {
		NarratorMessageID.IntroSequence3,
		NarratorMessageID.IntroRevive,
		NarratorMessageID.NewStageSequence1,
		NarratorMessageID.NewStageSequence2,
		NarratorMessageID.BirdGameIntro,
		NarratorMessageID.AssembleWeapon0
	};

	/// <summary>
	/// Pending messages in display order, with index 0 the one setTextToNextMessage shows.
	/// PlayMessage(NarratorMessageID) refuses an ID already in the list, but TextMessage entries
	/// can repeat.
	/// </summary>
	List<NarratorMessageID> narratorMessages = new List<NarratorMessageID>();
	/// <summary>
	/// One string per TextMessage entry, consumed in order when such an entry reaches the front of
	/// narratorMessages.
	/// </summary>
	Queue<string> textMessages = new Queue<string>();

	/// <summary>
	/// Seconds the current bubble has been visible; reset whenever a message is shown or dismissed.
	/// </summary>
	private float messageStayTimer;
	private bool isShowingIcon = true;
	private bool isShowingBubble = true;

	/// <summary>
	/// Local position of the bubble captured in Start before it is moved off screen, and used by
	/// showSpeechBubble to bring it back.
	/// </summary>
	private Vector3 bubblePosition = Vector3.zero;
	/// <summary>
	/// Local position of highlightedObject before it was moved to highlightZ, restored when another
	/// object is highlighted or on UnhighlightAll.
	/// </summary>
	private Vector3 highlightedObjectOriginalPos = GHConst.POS_OFF_SCREEN;
	
	/// <summary>
	/// When true, speechBubbleButtonDelegate returns at once, so taps, the timeout and
	/// RemoveMessage on the current message all leave it up; tutorials hold it while they wait for
	/// player input.
	/// </summary>
	private bool closeImmunity;

	private float hideThisHelperTime;
	private float hideThisHelperTimer;
	private bool doHideThis = false;

	/// <summary>
	/// Only one object is highlighted at a time; HighlightObject puts the previous one back first.
	/// </summary>
	private GameObject highlightedObject;
	private GameObject tutorialBlocker;
	private GameObject tutorialArrow;

	/// <summary>
	/// Created in StartIntroTutorial; tapToStartGO is destroyed on the first ended touch, and
	/// introLWFGO supplies the IntroLWFHelper that starts the animations.
	/// </summary>
	private GameObject tapToStartGO;
	private GameObject introLWFGO;

	//---------------
	// tutorial stuff
	//---------------

	// intro
	bool introMenuOpened = true;
	/// <summary>
	/// Each tutorial sets its own flag false just before polling it, and a click handler sets it
	/// back to true; introWeaponBought is also reused as a generic pressed flag by the workshop
	/// tutorial.
	/// </summary>
	bool introWeaponBought = true;

	// stage tut
	bool introMapButtonPressed = true;

	// obj button tut
	bool objectiveButtonPressed = true;

	//bird game tut
	bool birdGameSoftTutorialPrimed = false;
	/// <summary>
	/// Tab group under the main menu's Top/Tabs, cached when the bird game tutorial is primed; the
	/// tutorial steers the player to index 2.
	/// </summary>
	tk2dUIToggleButtonGroup menuTabsBirdGameTut;

	//reset tut
	bool resetButtonSoftTutorialPrimed = false;
	/// <summary>
	/// Same tab group, cached for the reset tutorial, which highlights the reset button only while
	/// index 0 is selected.
	/// </summary>
	tk2dUIToggleButtonGroup menuTabsResetButtonTut;

	//----------------------------

	void Start () {
		// Falls back to a scene-wide search by name; if no HUD object exists, hud stays null and
		// only the menu-button hookup below is skipped.
		if (hud == null) {
			GameObject hudGO = GameObject.Find("HUD");
			if(hudGO != null) {
				hud = hudGO.GetComponent<HUD>();
			}
		}

		inFrontZ = GHConst.NARRATOR_Z;
		normalZ = inFrontZ;

		// iPad layouts use a separate set of positions, which replaces any inspector values for
		// normalY and narratorX.
		if (GameModel.IsIPad()) {
			bottomY = -5.6f;
			normalY = 3.4f;

			narratorX = 0;

			normalZ = inFrontZ;
		}

		// Puts the narrator at z -31, nearer the negative side than both highlightZ and the arrow,
		// until setTextToNextMessage sets z from GHConst.NARRATOR_Z.
		Vector3 pos = transform.position;
		pos.z = -31f;
		transform.position = pos;

		// The bubble button doubles as the dismiss control; its position is captured before
		// HideThis(0) moves it off screen so that showSpeechBubble can restore it.
		bubbleButton.OnClick += speechBubbleButtonDelegate;
		bubblePosition = bubbleGO.transform.localPosition;
		HideThis (0f);

		if (hud != null) {
			// Opening the menu dismisses Hint messages and sets introMenuOpened, which the intro,
			// stage and workshop tutorials poll.
			hud.menuButton.OnClick += hudMenuOpenedDelegate;
		}
		// The boss-death hook is attached only while the revive message can still be shown.
		if (Singleton<NarratorModel>.instance.GetNarratorMessageInfo (NarratorMessageID.IntroRevive).canShow ()) {
			Singleton<BossController>.instance.bossDeathDelegate += BossKilledHandler;
		}
		Singleton<GameController>.instance.XPUpdatedDelegate += PlayerXPUpdatedHandler;
		Singleton<GameController>.instance.WeaponChangedDelegate += WeaponSelectedDelegate;
		Singleton<GameController>.instance.WeaponLevelChangedDelegate += WeaponLevelChangedDelegate;

		// Soft tutorials are primed on load for players already past their level threshold; the
		// two Prime methods refuse to run together, so at most one of these calls takes effect,
		// and reset wins when both apply.
		if(!Singleton<NarratorModel>.instance.HasUsedResetButton()
		   && Singleton<PlayerModel>.instance.level >= GHConst.LEVEL_TO_VERIFY_RESET_BUTTON_USED){
			PrimeResetButtonSoftTutorial();
		}

		if(!Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame()
		   && Singleton<PlayerModel>.instance.level >= GHConst.LEVEL_TO_VERIFY_BIRD_GAME_PLAYED){
			Debug.Log("try and prime bird game from start");
			PrimeBirdGameSoftTutorial();
		}

		// Empties both queues and runs the dismiss path once, which hides the bubble because the
		// queue is now empty.
		clearAllMessages ();
	}

	void Update () {
		// Timeout: once maxTimeMessageStay elapses, the message is dismissed like a tap. Under
		// closeImmunity the dismiss returns without resetting the timer, so it is retried every
		// frame and fires as soon as immunity is cleared.
		if(isShowingBubble){
			messageStayTimer += Time.deltaTime;
			if(messageStayTimer>=maxTimeMessageStay){
				speechBubbleButtonDelegate();
			}
		}

		if (doHideThis) {
			hideThisHelperTimer+=Time.deltaTime;
			if(hideThisHelperTimer > hideThisHelperTime){
				isShowingBubble = false;
				isShowingIcon = false;
				bubbleGO.transform.localPosition = GHConst.POS_OFF_SCREEN;
				if(GameModel.isTestMode){
					Debug.Log("Narrator moved offscreen");
				}
				doHideThis = false;
			}
		}
	}
	/// <summary>
	/// Dismisses the current message: drops its first queued occurrence, counts it as seen in
	/// NarratorModel, then shows the next entry or hides the bubble when none remain. Update,
	/// RemoveMessage, clearAllMessages and the menu handler also use this as their advance step.
	/// </summary>
	void speechBubbleButtonDelegate(){
		if (closeImmunity) {
			return;
		}
		
		// List.Remove drops only the first matching entry; if currentMessage is no longer in the
		// list, nothing is removed and the rest still runs.
		narratorMessages.Remove(currentMessage);
		
		messageStayTimer=0;
		
		// NONE is skipped, so the placeholder never gathers a seen count.
		if(currentMessage!=NarratorMessageID.NONE){
			Singleton<NarratorModel>.instance.GetNarratorMessageInfo(currentMessage).increaseTimesSeen();
		}
		if(narratorMessages.Count>0){
			setTextToNextMessage();
		}else{
			HideThis(fadeOutTime);
		}
	}
	/// <summary>
	/// Only Hint-type messages are closed by opening the menu, and closeImmunity can still block
	/// that; the intro flag is set regardless.
	/// </summary>
	void hudMenuOpenedDelegate(){
		if(currentMessage!=NarratorMessageID.NONE){
			NarratorMessageInfo nmi = Singleton<NarratorModel>.instance.GetNarratorMessageInfo(currentMessage);
			if(nmi!=null && nmi.narratorMessageType==NarratorMessageType.Hint){
				speechBubbleButtonDelegate();
			}
		}
		introMenuOpened = true;
	}
	//a lot of these functions just as weird companion scripts/hooks
	void ChangedLanguageHandler(Language iLanguage)
	{
		SetFont();
	}
	
	/// <summary>
	/// The parameters are ignored; every boss death retries the revive tutorial, which exits once
	/// IntroRevive can no longer show.
	/// </summary>
	void BossKilledHandler(string iOwnerID, bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		CheckAndDoReviveTutorial ();
	}
	
	void PlayerXPUpdatedHandler(int level, int xp, int levelUpXP, bool hasLevelUp)
	{
		//Levelup happened tutorial stuff. hype menu
		if (hasLevelUp && level == 2) {
			// Level 2 is the first level-up, which reveals the player info button.
			ShowFirstLevelUpUI ();
		}
		//levelup happened, unlock objs button tutorial
		if (hasLevelUp && level == GHConst.LEVEL_UNLOCK_OBJECTIVES) {
			DoObjectiveButtonTutorial ();
		}
		//levelup happened, unlock map tutorial
		if (hasLevelUp && level == GHConst.LEVEL_UNLOCK_MAP) {
			StartStageTutorial ();
		}

		//levelup happened, unlock workshop tut
		if (hasLevelUp && level == GHConst.LEVEL_UNLOCK_WORKSHOP)
		{
			// The workshop tutorial runs only if no weapon needing assembly is already past Locked
			// or currently assembling; IDs without WeaponInfo are skipped. Example: one assembly
			// weapon at any non-Locked level sets this false and breaks out, so no tutorial
			// starts.
			bool continueWithAssembleTutorial = true;

			foreach (WeaponID weaponID in Enum.GetValues(typeof(WeaponID)))
			{
				WeaponInfo wi = Singleton<WeaponModel>.instance.GetWeaponInfo(weaponID);
				if (wi == null) continue; //some weapons don't exist in the current build

				if (wi.RequireAssembly) //check if player owns ANY assemble weapon, if not do a tutorial
				{
					if (wi.WeaponLevel != WeaponLevel.Locked || wi.WeaponLevel == WeaponLevel.Upgraded || Singleton<WeaponModel>.instance.IsWeaponAssembling(weaponID))
					{
						if (GameModel.isTestMode) Debug.Log("Dont need assemble weapon tutorial");
						continueWithAssembleTutorial = false;
						break;
					}
				}
			}

			if (continueWithAssembleTutorial)
				StartWeaponAssemblyTutorial();
		}


		// Each Prime method refuses while the other soft tutorial is primed, so reaching a
		// threshold does not guarantee the tutorial is armed.
		if (hasLevelUp && level == GHConst.LEVEL_TO_VERIFY_RESET_BUTTON_USED) {
			if (!Singleton<NarratorModel>.instance.HasUsedResetButton ())
				PrimeResetButtonSoftTutorial ();			
		}

		//LEVEL_TO_VERIFY_BIRD_GAME_PLAYED
		//levelup happened, play bird game soft tutorial
		if (hasLevelUp && level == GHConst.LEVEL_TO_VERIFY_BIRD_GAME_PLAYED) {
			if(!Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame ()){
				Debug.Log("bird game primed from xp delegate");
				PrimeBirdGameSoftTutorial();
			}
		}
	}

	
	//User has selected a new weapon. see if it is an assembled weapon and has to play hype message, probably best abstracted
	void WeaponSelectedDelegate(WeaponID weaponID)
	{
		// Runs on every weapon change: the one-time assemble hype is queued first, then
		// WeaponSelected may queue a type-specific intro behind it.
		WeaponInfo wi = Singleton<WeaponModel>.instance.GetWeaponInfo(weaponID);
		if (wi.RequireAssembly && Singleton<NarratorModel>.instance.CanPlayWeaponAssembleHype(weaponID))
		{
			PlayWeaponCollectedMessage(weaponID);
		}
		WeaponSelected(weaponID);
	}

	void WeaponLevelChangedDelegate(WeaponID weaponID, WeaponLevel weaponLevel)
	{
		// Fires on any change to a non-Locked level once enough weapons are unlocked and the
		// favourites menu has never been opened; DoFavMenuTutorial repeats the opened check.
		if (weaponLevel != WeaponLevel.Locked && Singleton<WeaponModel>.instance.numUnlockedWeapon >= GHConst.NUMBER_OF_WEAPONS_TO_VERIFY_FAV_MENU_USED && !Singleton<NarratorModel>.instance.HasOpenedFavMenu())
		{
			DoFavMenuTutorial();
		}
	}
	
	void SetFont()
	{
	}
	
	/// <summary>
	/// Builds a one-off hype line by appending the weapon's name to one of three prefix messages,
	/// queues it as raw text, then records in NarratorModel that this weapon's hype was seen.
	/// </summary>
	public void PlayWeaponCollectedMessage(WeaponID weaponID){
		NarratorMessageID baseID = NarratorMessageID.NotificationWeaponCollected;
		//pick a random hype in weau assembly sequence
		int rand = Random.Range(0,3);

		// Random.Range with int bounds excludes the upper bound, so rand is 0, 1 or 2 with equal
		// chance, and 0 keeps the base ID.
		if(rand == 1){
			baseID=NarratorMessageID.NotificationWeaponCollected1;
		}else if(rand==2){
			baseID=NarratorMessageID.NotificationWeaponCollected2;
		}

		NarratorMessageInfo tempNarratorInfo = Singleton<NarratorModel>.instance.GetNarratorMessageInfo(baseID);
		if(tempNarratorInfo==null){
			Debug.LogWarning("Null info : "+baseID);
			return;
		}
		if(messageAlreadyInQueue(baseID)){
				Debug.Log("Message: "+baseID + " already queueing");
				return;
		}//don't want 2 weapons hype meesages at once


		if(tempNarratorInfo.canShow()){
			if(tempNarratorInfo.GetMessage()==null){
				Debug.LogWarning("Null message: "+baseID);
				return;
			}else if(tempNarratorInfo.GetMessage()==string.Empty||tempNarratorInfo.GetMessage().Trim()==string.Empty){
				Debug.LogWarning("Empty message: "+baseID);
				return;
			}

			// No separator is added, so any space between the prefix text and the weapon name must
			// come from the prefix message itself.
			string finalString = tempNarratorInfo.GetMessage() + Singleton<WeaponModel>.instance.GetWeaponInfo(weaponID).GetWeaponName();

			PlayMessage(finalString);

			Singleton<NarratorModel>.instance.AssembleWeaponHypeSeen(weaponID);
		}else{
			Debug.Log("Player has already seen: " +baseID);
		}
	}


	//base narrator message playing things. Message0 is a "nothing" place holder;
	public void PlayMessage(NarratorMessageID messageID){
		// NONE is the placeholder ID and is never queued.
		if(messageID==NarratorMessageID.NONE){
			return;
		}

		NarratorMessageInfo tempNarratorInfo = Singleton<NarratorModel>.instance.GetNarratorMessageInfo(messageID);
		if(tempNarratorInfo==null){
			Debug.LogWarning("Null info : "+messageID);
			return;
		}
		// An ID already waiting or showing is not queued twice; the request is dropped rather than
		// deferred.
		if(messageAlreadyInQueue(messageID)){
			if(GameModel.isTestMode)
				Debug.Log("Message: "+messageID + " already queueing");
			return;
		}//don't want 2 weapons hype meesages at once

		// canShow in NarratorModel decides whether this message may appear now; null or
		// whitespace-only text is refused, so an empty bubble is never opened for it.
		if(tempNarratorInfo.canShow()){
			if(tempNarratorInfo.GetMessage()==null){
				Debug.LogError("Null message: "+messageID);
				return;
			}else if(tempNarratorInfo.GetMessage()==string.Empty||tempNarratorInfo.GetMessage().Trim()==string.Empty){
				Debug.LogError("Empty message: "+messageID);
				return;
			}
			AddMessageToQueue(messageID);
		}
	}
	/// <summary>
	/// Raw text bypasses canShow and the duplicate check; the string goes into textMessages and a
	/// TextMessage marker holds its place in the queue.
	/// </summary>
	public void PlayMessage(string text){
		textMessages.Enqueue(text);
		AddMessageToQueue(NarratorMessageID.TextMessage);
	}
	/// <summary>
	/// If the ID is on screen it is dismissed through the normal path, which respects
	/// closeImmunity; otherwise only its first queued occurrence is dropped, and an ID not in the
	/// queue is ignored.
	/// </summary>
	public void RemoveMessage(NarratorMessageID messageID){
		if(currentMessage==messageID){
			speechBubbleButtonDelegate();
		}else{

			int index = -1;

			foreach(NarratorMessageID id in narratorMessages){
				if(id==messageID){
					index = narratorMessages.IndexOf(id);
					break;
				}
			}
			if(index>=0){
				narratorMessages.RemoveAt(index);
			}
		}
	}
	/// <summary>
	/// NONE never counts as already queued.
	/// </summary>
	bool messageAlreadyInQueue(NarratorMessageID messageId){
		foreach(NarratorMessageID tempMessageId in narratorMessages){
			if(tempMessageId!=NarratorMessageID.NONE && tempMessageId == messageId){
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The flag is computed before adding: with an empty queue or a hidden bubble, the front entry
	/// must be displayed now, otherwise the new entry waits. Example: add A to an empty queue and A
	/// shows at once; add B while A is visible and B waits behind it.
	/// </summary>
	void AddMessageToQueue(NarratorMessageID messageID){
		//if its currently empty or we're not showing a message, need to play this message
		bool playNewMessage = narratorMessages.Count<=0 || !isShowingBubble;
		
		narratorMessages.Add(messageID) ;
		showSpeechBubble();
		if(playNewMessage){
			setTextToNextMessage() ;
		}
	}
	/// <summary>
	/// Shows narratorMessages[0]: resets the timer, places the narrator by message type and by
	/// membership in the bottom list, records currentMessage, resolves the text and starts typing.
	/// The queue must not be empty.
	/// </summary>
	void setTextToNextMessage(){
		messageStayTimer=0;
		
		if(narratorMessages.Count<=0){
			Debug.LogError("Problem with narrator message queue");
			return;
		}
		
		if(narratorMessages[0]!=NarratorMessageID.NONE){
			NarratorMessageInfo nmi = Singleton<NarratorModel>.instance.GetNarratorMessageInfo(narratorMessages[0]);
			if(nmi!=null ){
				if(nmi.narratorMessageID==NarratorMessageID.NotificationWeaponCollected ||
				   nmi.narratorMessageID==NarratorMessageID.NotificationWeaponCollected1 ||
				   nmi.narratorMessageID==NarratorMessageID.NotificationWeaponCollected2){
					// The three weapon-collected IDs start half-expired, which gives them half the
					// normal stay time.
					messageStayTimer = maxTimeMessageStay/2;
				}
				
				if(nmi.narratorMessageType==NarratorMessageType.Chatter){
					Vector3 tmp = transform.position;
					tmp.z = inFrontZ;
					transform.position = tmp;
				}else{
					Vector3 tmp = transform.position;
					tmp.z = normalZ;
					transform.position = tmp;
				}
				
				// x is reset to narratorX in both branches, but for the normal row the write is
				// skipped when y already equals normalY, leaving x as it was.
				if(doesMessageAppearAtBottomOfScreen(nmi.narratorMessageID)){
					Vector3 tmp = transform.localPosition;
					tmp.y = bottomY;
					tmp.x = narratorX;
					transform.localPosition = tmp;
				}else if(transform.localPosition.y!=normalY){
					Vector3 tmp = transform.localPosition;
					tmp.y = normalY;
					tmp.x = narratorX;
					transform.localPosition = tmp;
				}
			}
		}
		
		currentMessage = narratorMessages[0];

		// Text comes from NarratorModel, except for TextMessage, where the next queued string
		// replaces it; an empty textMessages queue yields an empty string, which SetTextsEnum
		// skips, so the bubble keeps its previous text.
		string messageString = Singleton<NarratorModel>.instance.GetNarratorMessageInfo(narratorMessages[0]).GetMessage();;

		//for player hype messages, we grab their stored weapon collections
		if(narratorMessages[0]==NarratorMessageID.TextMessage){

			if(textMessages.Count>0){
				messageString = textMessages.Dequeue();
			}else{
				messageString = string.Empty;
			}
		}
		
		StartCoroutine(SetTextsEnum(messageString));
	}
	
	/// <summary>
	/// Reveals text by rewriting bubbleText with a growing prefix, advancing one character per
	/// 0.015 s wait, which is at least one frame. A default colour code is prefixed and
	/// currentIndex starts right after it, so the first frame shows only that code. A bracketed
	/// span is rewritten into the ^C form when the reveal reaches its opening bracket.
	/// </summary>
	IEnumerator SetTextsEnum(string iString)
	{
		if (iString != null && iString != string.Empty)
		{
			Singleton<LocalizationModel>.instance.SetFont(bubbleText, false);
			bubbleText.text = string.Empty;

			string defaultColor = "^C5d3923ff";
			iString = defaultColor+iString;
			
			int currentIndex = defaultColor.Length;
			bool doneDisplaying = false;
			
			if(bossHeadAnimation!=null)
				bossHeadAnimation.Play("Talk");
			// The loop ends on the pass where the prefix equals the whole string, so the full text
			// is always committed before the talking animation stops.
			while (!doneDisplaying)
			{

				bubbleText.text = iString.Substring(0, currentIndex);
				bubbleText.Commit();
				
				if (currentIndex == iString.Length)
				{
					doneDisplaying = true;
				}
				
				// At an opening bracket the scan looks ahead for a ']'; when none is found the
				// cursor returns and the bracket is shown as ordinary text.
				if (!doneDisplaying && iString.ToCharArray()[currentIndex] == '[') {
					int orignalCurrentIndex = currentIndex;
					bool foundCLoseBracket = false;
					//loop until close hex code
					while(currentIndex < iString.Length - 1){
						currentIndex++;
						if(iString.ToCharArray()[currentIndex] == ']'){
							foundCLoseBracket = true;
							break;
						}
					}
					
					if(!foundCLoseBracket){
						currentIndex=orignalCurrentIndex;
					}else{

						// Example: with "[#ff0000]" at the cursor, hexCode is that whole span,
						// Substring(2, 9-3) keeps "ff0000", and the text becomes "^Cff0000ff"; the
						// character after '[' is always dropped, ff is appended and the result is
						// lowercased. Replace rewrites every identical bracketed span in the
						// string at once.
						string hexCode = iString.Substring(orignalCurrentIndex,currentIndex-orignalCurrentIndex+1);
						
						string newHexCode = "^C"+(hexCode.Substring(2,hexCode.Length-3)+"FF").ToLower();
						iString = iString.Replace(hexCode,newHexCode);

					}
				}
				
				currentIndex++;
				yield return new WaitForSeconds(0.015f);
			}

			// Talk plays while typing; Silence follows half a second after the last character.
			if(bossHeadAnimation!=null){
			yield return new WaitForSeconds(0.5f);
			bossHeadAnimation.Play("Silence");
			}
		}
	}
	
	bool doesMessageAppearAtBottomOfScreen(NarratorMessageID messageID){
		foreach(NarratorMessageID id in mesagesThatAppearBottomScreen){
			if(id==messageID){
				return true;
			}
		}
		return false;
	}
	void showIcon(){
		if(isShowingIcon){
			return;
		}
		
		isShowingIcon = true;
	}
	IEnumerator showIconHelper(float time){
		yield return new WaitForSeconds(time);
		isShowingIcon = true;
	}
	/// <summary>
	/// Restores the bubble to its captured local position and whitens its sprites; it returns at
	/// once if already showing, so AddMessageToQueue can call it for every message.
	/// </summary>
	void showSpeechBubble(){
		if(isShowingBubble){
			return;
		}
		if(!isShowingIcon){
			showIcon();
		}

		bubbleGO.transform.localPosition = bubblePosition;


		isShowingBubble=true;
		bubbleSprite.color=Color.white;

		foreach(tk2dBaseSprite sprite in bubbleText.GetComponentsInChildren<tk2dBaseSprite>()){
			sprite.color=Color.white;
		}
	}
	IEnumerator showBubbleHelper(float time){
		yield return new WaitForSeconds(time);
		isShowingBubble = true;
	}
	/// <summary>
	/// Moves the bubble off screen and clears both showing flags at once; the cleared bubble flag
	/// is what makes AddMessageToQueue display the next message immediately.
	/// </summary>
	void HideThis(float time){
		bubbleGO.transform.localPosition = GHConst.POS_OFF_SCREEN;
			isShowingBubble = false;
			isShowingIcon = false;
			
			foreach(tk2dBaseSprite sprite in bubbleText.GetComponentsInChildren<tk2dBaseSprite>()){
				sprite.color=Color.white;
			}
	}

	/// <summary>
	/// Default highlight: a blocker behind the target, an arrow, z forced to highlightZ and no
	/// extra arrow offset.
	/// </summary>
	void HighlightObject(GameObject objectToHighlight){
		HighlightObject (objectToHighlight, true, true);
	}
	void HighlightObject(GameObject objectToHighlight, bool blockBackground, bool useArrow){
		HighlightObject (objectToHighlight, blockBackground, useArrow, false, Vector3.zero);
	}
	/// <summary>
	/// Lifts one object above the tutorial blocker: any previous target is put back first, the new
	/// target's local position is saved, then it moves to highlightZ unless dontChangeZ is set.
	/// blockBackground creates the blocker once or destroys an existing one; useArrow starts
	/// tracking the target with the arrow or destroys an existing arrow.
	/// </summary>
	void HighlightObject(GameObject objectToHighlight, bool blockBackground, bool useArrow, bool dontChangeZ, Vector3 additionalArrowOffset){
		if (objectToHighlight == null) {
			Debug.LogWarning("tryign to highlight null object");
			return; 
		}

		if (highlightedObject != null) {
			highlightedObject.transform.localPosition = highlightedObjectOriginalPos;
		}

		highlightedObject = objectToHighlight;

		// The local position is saved but the z change is made in world space; restoring the local
		// position undoes it only if the parent has not moved in between.
		highlightedObjectOriginalPos = highlightedObject.transform.localPosition;
		Vector3 tmp = highlightedObject.transform.position;
		if (!dontChangeZ) {
			tmp.z = highlightZ;
		}
		highlightedObject.transform.position = tmp;

		if (blockBackground) {
			if (tutorialBlocker == null && tutorialBlockerPrefab != null) {
				// The blocker is spawned in world space at z highlightZ+1.5 (-28.5) and y 3.25, or
				// at -28.6 and 3.1 on iPad.
				Vector3 offset =Vector3.forward * (highlightZ + 1.5f) + Vector3.up * 3.25f; 
				if(GameModel.IsIPad()){
					offset = Vector3.forward * (highlightZ + 1.4f) + Vector3.up * 3.1f;
				}
				tutorialBlocker = Instantiate(tutorialBlockerPrefab,offset,Quaternion.identity) as GameObject;

				// If a map selector is in the scene, it is moved down when the blocker is created.
				GameObject mapSelector = GameObject.Find("MapSelector(Clone)");
				if(mapSelector!=null){
				mapSelector.GetComponent<MapSelectorScript>().MoveMapSelectorDown(true);
				}
			}
		} else {
			if (tutorialBlocker != null) {
				Destroy(tutorialBlocker);
			}
		}

		if (useArrow) {
			// The arrow is placed by a coroutine because the target may still move after this
			// call.
			StartCoroutine (UseArrowSoon (additionalArrowOffset));
		} else {
			if (tutorialArrow != null) {
				Destroy(tutorialArrow);
			}
		}

	}

	/// <summary>
	/// Repositions the arrow every frame the target moves, and stops once it has stayed put for 0.5
	/// s or the highlight is cleared; posLastFrame starts at -999 on every axis, so the first frame
	/// always places the arrow.
	/// </summary>
	IEnumerator UseArrowSoon(Vector3 additionalArrowOffset){
		Vector3 posLastFrame = -999f * Vector3.one;
		float checkTime = .5f;
		float checkTimer = checkTime;

		while(highlightedObject!=null && checkTimer > 0){
			if(highlightedObject.transform.position==posLastFrame){
				checkTimer-=Time.deltaTime;
			}else{
				UseArrowNow(additionalArrowOffset);
				posLastFrame = highlightedObject.transform.position;
				checkTimer = checkTime;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Places the arrow 0.07 down and 0.05 left of the target, turned by a rotation in the screen
	/// plane, plus the caller's extra offset, at z highlightZ-0.1 so it is in front of the target
	/// along z.
	/// </summary>
	void UseArrowNow(Vector3 additionalArrowOffset){
		if (highlightedObject != null) {
			float offDown = .07f;
			float offToSide = .05f;
			
			Quaternion rot =  Quaternion.LookRotation(highlightedObject.transform.position  + -additionalArrowOffset,highlightedObject.transform.position);
			// Zeroing x and y of the quaternion keeps only its turn about the z axis.
			rot.x=0;
			rot.y=0;
			
			Vector3 pos = highlightedObject.transform.position + rot * ((Vector3.down * offDown) + (Vector3.left * offToSide) )+ additionalArrowOffset;
			pos.z = highlightZ - .1f;
			
			if (tutorialArrow == null && tutorialArrowPrefab != null) {
				
				tutorialArrow = Instantiate(tutorialArrowPrefab,pos,rot) as GameObject;
			} else {
				tutorialArrow.transform.position = pos;
				tutorialArrow.transform.rotation = rot;
			}
			
		}
	}


	/// <summary>
	/// Puts the highlighted object back and destroys the blocker and arrow; with nothing
	/// highlighted only the two destroys run.
	/// </summary>
	void UnhighlightAll(){
		if (highlightedObject != null) {
			highlightedObject.transform.localPosition = highlightedObjectOriginalPos;
			highlightedObject = null;
		}
		Destroy(tutorialBlocker);
		Destroy(tutorialArrow);
	}

	/// <summary>
	/// Clears pending IDs and raw texts together so that TextMessage entries and their strings stay
	/// paired, then runs the dismiss path; under closeImmunity that returns early and the bubble
	/// keeps whatever it shows.
	/// </summary>
	void clearAllMessages(){
		narratorMessages.Clear ();
		textMessages.Clear ();
		speechBubbleButtonDelegate();
	}

	//-----------------------
	// intro tutorial
	//-----------------------

	public void StartIntroTutorial(){
		// The intro needs a Feature1Coworkers object in the scene, where throwing is turned off.
		GameObject fc = GameObject.Find("Feature1Coworkers");
		fc.GetComponent<Stage1CoworkerFeature>().ToggleAllowThrowing(false);

		// The intro animation sits lower on iPad (y -3.9 rather than -3.2); the tap-to-start
		// prompt is placed at z -25.
		Vector3 pos = GameModel.IsIPad() ? new Vector3(0f, -3.9f, -10f) : new Vector3(0f,-3.2f,-10f);

		introLWFGO = Instantiate(Resources.Load("LWFSprites/IntroLWF/IntroAnimation"),pos , Quaternion.identity) as GameObject;
		
		tapToStartGO = Instantiate( Resources.Load("Prefabs/NarratorTapToStartPrefab"), 25 * Vector3.back, Quaternion.identity) as GameObject;
		// The prompt's touch starts the animations, and its label is localised from TAP_TO_START.
		tapToStartGO.GetComponent<TouchableObject>().touchEventDelegate += StartIntroAnimations; 
		tk2dTextMesh tmesh = tapToStartGO.GetComponentInChildren<tk2dTextMesh>();
		if(tmesh!=null){
			Singleton<LocalizationModel>.instance.SetFont(tmesh, false); 
			tmesh.text = Singleton<LocalizationModel>.instance.GetLocalizedString("TAP_TO_START");	
		}
	}

	public void StartIntroAnimations(int touchIndex, TouchType touchType, Vector3 pos){
		// Only the end of a touch starts the animations, so a press-and-hold waits for release;
		// the prompt is destroyed first so it cannot fire again.
		if(touchType == TouchType.Ended){
			Destroy(tapToStartGO);
			IntroLWFHelper helper = introLWFGO.GetComponent<IntroLWFHelper>();
			helper.StartAnimations();
		}
	}
	/// <summary>
	/// Spawns the last boss with its start-up chatter coroutine stopped and speech muted until
	/// IntroTutorialHelper enables it for the intro laugh, then lets the helper start scene 3 and
	/// runs the narrator script.
	/// </summary>
	public void IntroTutorialAnimationCallback2(IntroLWFHelper helper){

		Singleton<BossController>.instance.SpawnLastBoss();

		Singleton<BossController>.instance.GetLocalBoss().StopCoroutine("SayRandomBossTextStartUpSoon");
		Singleton<BossController>.instance.GetLocalBoss().ToggleAllowBossSpeech(false);

		if(helper!=null)
			helper.StartScene3();
		StartCoroutine (IntroTutorialHelper ());
	}

	/// <summary>
	/// Linear intro script: a boss laugh, a menu prompt that becomes a highlight after 5 s, a
	/// forced purchase of the first weapon paid for with granted gold, then two closing messages.
	/// </summary>
	protected IEnumerator IntroTutorialHelper ()
	{
		yield return new WaitForSeconds (1.75f);
		
		BossScript bs = Singleton<BossController>.instance.GetLocalBoss ();
		bs.ToggleAllowBossSpeech (true);

		bs.PlayExpressionWithText (Singleton<BossModel>.instance.GetRandomBossText (BossTextID.Intro), 
		                           BossExpression.Laugh, 
		                           3, 
		                           BossSound.LongLaugh, 
		                           true);

		bs.ToggleAllowBossSpeech (false);
		
		yield return new WaitForSeconds(1.5f);
		
		closeImmunity = true;

		Debug.Log("Play intro 1");
		PlayMessage(NarratorMessageID.IntroSequence1);
		hud.SetMenuButtonHidden(false,.5f); 
		
		// Reset here so that only a menu open after this point counts.
		introMenuOpened = false;
		
		float waitTime = 5f;
		float waitTimer = 0f;
		
		// Waits up to 5 s, counted in frame time, for the player to open the menu unprompted.
		while (waitTimer < waitTime)
		{
			if (introMenuOpened)
			{
				break;
			}
			
			waitTimer += Time.deltaTime;
			
			yield return null;
		}
		
		if (waitTimer >= waitTime)
		{
			// Immunity is dropped only around RemoveMessage so that the visible message can be
			// dismissed; setting it again straight after keeps the next message up until this
			// script removes it.
			closeImmunity = false;
			RemoveMessage(NarratorMessageID.IntroSequence1);
			closeImmunity = true;
			
			Debug.Log("Play intro 2, highlight menu button");
			PlayMessage(NarratorMessageID.IntroSequence2);
			// No blocker is used here, so the rest of the screen stays usable; the arrow is
			// shifted 0.5 down.
			HighlightObject(hud.menuButton.gameObject,false, true, false, .5f * Vector3.down); 
			
			while (!introMenuOpened)
			{
				yield return null;
			}
			
			closeImmunity = false;
			RemoveMessage(NarratorMessageID.IntroSequence2);
		}
		else
		{
			closeImmunity = false;
			RemoveMessage(NarratorMessageID.IntroSequence1);
		}
		
		UnhighlightAll();
		
		closeImmunity = true;


		Debug.Log("Play intro 3, highlight weapon button");
		PlayMessage(NarratorMessageID.IntroSequence3);
		
		hud.SetCurrentGoldHidden(false,.5f);
		hud.SetCurrentDiamondHidden2(false,.5f);
		
		hud.SetOptionsButtonHidden(false,.5f); 
		
		WeaponID firstWeaponID = WeaponID.Pencil;
		WeaponCategory firstWeaponCategory = Singleton<WeaponModel>.instance.GetWeaponInfo(firstWeaponID).weaponCategory;
		
		// Grants exactly the Pencil's unlock cost and marks the intro completed before the
		// purchase happens.
		Singleton<PlayerModel>.instance.AddGold(Singleton<WeaponModel>.instance.GetWeaponInfo(firstWeaponID).unlockCost);
		Singleton<NarratorModel>.instance.MarkIntroSequenceCompleted();
		
		WeaponPanel weaponPanel = hud.weaponsPanel.GetComponent<WeaponPanel>();
		// The category enum is cast to the tab and scroll-list index, so the enum order must match
		// the panel's tabs and lists.
		weaponPanel.weaponCategoriesGroup.SelectedIndex = (int)firstWeaponCategory;
		
		WeaponPanelItem[] categoryItems = weaponPanel.weaponScrollLists[(int)firstWeaponCategory].gameObject.transform.GetComponentsInChildren<WeaponPanelItem>();
		WeaponPanelItem selectableItem = null;
		foreach (WeaponPanelItem wpi in categoryItems)
		{
			if (wpi.weapon == firstWeaponID)
			{
				selectableItem = wpi;
				break;
			}
		}

		// The list is scrolled to the Pencil item only while its world y is below 100; scrolling
		// is then locked so that the highlighted item stays in place.
		if (selectableItem.transform.position.y < 100){
			weaponPanel.weaponScrollLists[(int)firstWeaponCategory].ScrollToItem(selectableItem.transform.parent.GetComponent<UIListItemContainer>(), 0);
		}
		weaponPanel.weaponScrollLists[(int)firstWeaponCategory].touchScroll = false;
		
		HighlightObject(selectableItem.gameObject,true, true, false, .5f * Vector3.down); 
		selectableItem.weaponIcon.color = Color.white;
		
		introWeaponBought = false;
		// The input delegate sets introWeaponBought only on a TAP event, and it is removed
		// afterwards so that later taps no longer touch the flag.
		selectableItem.selectButton.AddInputDelegate(IntroSequenceSelectedButtonClicked);
		while (!introWeaponBought)
		{
			yield return null;
		}
		
		selectableItem.selectButton.RemoveInputDelegate(IntroSequenceSelectedButtonClicked);
		
		UnhighlightAll();
		
		weaponPanel.weaponScrollLists[(int)firstWeaponCategory].touchScroll = true;
		
		// The tutorial selects the Pencil itself and closes the menu before changing messages.
		Singleton<WeaponController>.instance.SelectWeapon(firstWeaponID);
		hud.CloseMainMenu();
		
		closeImmunity = false;
		RemoveMessage(NarratorMessageID.IntroSequence3);
		closeImmunity = true;

		Debug.Log("Play intro 4, how to use weapon");
		PlayMessage(NarratorMessageID.IntroSequence4);
		
		// Message 4 stays 3 s under immunity; immunity is then lifted with message 4 still
		// showing, so a tap or the timeout moves on to message 5.
		yield return new WaitForSeconds(3f);

		closeImmunity = false;
		Debug.Log("Play intro 5, buy other weapons");
		PlayMessage(NarratorMessageID.IntroSequence5);

		Singleton<AnalyticsModel>.instance.LogTutorialStart();
	}
	
	/// <summary>
	/// Input callback that ignores every pointer event except TAP.
	/// </summary>
	void IntroSequenceSelectedButtonClicked(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			introWeaponBought = true;
		}
	}
	
	/// <summary>
	/// OnClick variant of the same flag setter, used for the assemble button.
	/// </summary>
	void IntroSequenceOtherButtonClicked()
	{
		introWeaponBought = true;
	}

	//---------------------
	//REVIVE TUTORIAL
	//---------------------


	void ShowFirstLevelUpUI(){
		// Reveals the player info button at the first level-up; except on iPad, the player info
		// and multiplayer buttons are then moved out unless the main menu is open.
		hud.SetPlayerInfoButtonHidden(false,.5f);
		if(!GameModel.IsIPad()){
			StartCoroutine(FirstLevelUpUIIphoneHelper());
		}
	}

	IEnumerator FirstLevelUpUIIphoneHelper(){
		// The panel is looked up once; Unity's overloaded null check makes the reference equal
		// null after the panel is destroyed, so the loop ends when it closes, and it is skipped if
		// no panel exists.
		GameObject levelUpPanel = GameObject.Find("LevelUpPanel(Clone)");
		while(levelUpPanel!=null ){
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		
		if(!hud.IsMainMenuOpen()){
			hud.MovePlayerInfoButtonOut();
			hud.MoveMultiplayerButtonOut();
		}
	}

	public void CheckAndDoReviveTutorial(){
		// Exits unless IntroRevive can still be shown.
		bool isNotReviveMessage = !Singleton<NarratorModel>.instance.GetNarratorMessageInfo (NarratorMessageID.IntroRevive).canShow();

		if (isNotReviveMessage) {
			return;
		}

		StartCoroutine (IntroReviveHelper ());
	}
	
	IEnumerator IntroReviveHelper(){
		hud.SetHeartButtonHidden(false,.1f);
		
		PlayMessage(NarratorMessageID.IntroRevive);
		
		closeImmunity = false;
		// Dismisses earlier messages until IntroRevive is on screen so that the prompt is not
		// stuck behind them; immunity is cleared for this loop because it would block every
		// dismissal.
		while(currentMessage!=NarratorMessageID.IntroRevive){
			speechBubbleButtonDelegate();
		}
		closeImmunity = true;
		yield return new WaitForSeconds(.2f);

		GameObject reviveButton = GameObject.Find("HeartButton");
		// dontChangeZ is true, so the heart button keeps its z and only the arrow is placed.
		HighlightObject(reviveButton,false,true,true,.35f * Vector3.down);
		
		// Polls every 0.5 s; the tutorial ends once the local boss is no longer dead.
		while(Singleton<BossController>.instance.GetLocalBoss().bossDead){
			yield return new WaitForSeconds(.5f);
		}
		UnhighlightAll();
		closeImmunity = false;
		RemoveMessage(NarratorMessageID.IntroRevive);


		Singleton<AnalyticsModel>.instance.LogTutorialFinished("ReviveTutorial");
	}

	//-----------------
	//STAGE TUTORIAL
	//-----------------
	//button was pressed
	void MapButtonClicked(){
		introMapButtonPressed = true;
	}
	/// <summary>
	/// Unhides the map button at once and runs the walkthrough in a coroutine.
	/// </summary>
	void StartStageTutorial(){
		hud.SetMapButtonHidden (false);
		StartCoroutine (StageTutorialHelper ());
	}
	IEnumerator StageTutorialHelper(){
		// Waits one frame, then for as long as a level-up panel is open, before clearing messages
		// and starting.
		yield return null;

		GameObject levelUpPanel = GameObject.Find("LevelUpPanel(Clone)");
		while(levelUpPanel!=null ){
			yield return null;
		}
		
		// Clears pending messages so that the tutorial lines are not queued behind them.
		clearAllMessages();
		
		closeImmunity = true;
		introMenuOpened = false;
		Debug.Log("Play stage sequence 1");
		PlayMessage(NarratorMessageID.NewStageSequence1);
		HighlightObject(hud.menuButton.gameObject,false, true, false, .5f * Vector3.down); 
		
		while (!introMenuOpened)
		{
			yield return null;
		}
		
		// Dropped items are collected at once when the menu opens.
		DroppedItem.CollectAllItemsNow();
		
		closeImmunity = false;
		
		RemoveMessage(NarratorMessageID.NewStageSequence1);
		
		UnhighlightAll();
		closeImmunity = true;
		PlayMessage(NarratorMessageID.NewStageSequence2);
		
		yield return new WaitForSeconds(.3f);
		
		// The blocker is on here, so only the map button stays reachable.
		HighlightObject(hud.mapButton.gameObject,true, true, false,.5f * Vector3.down); 
		introMapButtonPressed = false;
		// Subscribed only for this wait and removed right after it.
		hud.mapButton.OnClick+= MapButtonClicked;
		
		while(!introMapButtonPressed){
			yield return null;
		}
		
		hud.mapButton.OnClick-= MapButtonClicked;
		
		closeImmunity = false;
		
		RemoveMessage(NarratorMessageID.NewStageSequence2);
		
		UnhighlightAll();

		while(Singleton<GameController>.instance.currentGameState != GameState.Map){
			//in case of fast tap the game doesn't open the map
			//...because the button has closed before the eventen was raised and handeled
			yield return null;
		}
		
		// Expects a Map1(Clone) object whose mapBuilding2 has at least one boss position; the
		// first is highlighted with the arrow 1.25 up and 0.05 right.
		MapScript stage1Map = GameObject.Find("Map1(Clone)").GetComponent<MapScript>();

		MapBossPositionScript nextMapBoss = stage1Map.mapBuilding2.bossPositions[0];
		
		closeImmunity = true;		
		PlayMessage(NarratorMessageID.NewStageSequence3);
		//highlight intro boss
		
		
		HighlightObject(nextMapBoss.gameObject,true, true,false, 1.25f * Vector3.up+.05f * Vector3.right);
		
		//wait for player to enter a stage
		while (Singleton<GameController>.instance.currentGameState==GameState.Map)
		{
			yield return null;
		}
		closeImmunity = false;
		// Message 4 is queued behind message 3; removing message 3, which is current and no longer
		// immune, then brings message 4 on screen.
		PlayMessage(NarratorMessageID.NewStageSequence4);
		RemoveMessage(NarratorMessageID.NewStageSequence3);

		UnhighlightAll();

		hud.SetMultiplayerButtonHidden(false,.5f);

		Singleton<AnalyticsModel>.instance.LogTutorialFinished("StageTutorial");
	}

	//------------------------------------
	// Weapon assembly tutorial
	//------------------------------------

	public void StartWeaponAssemblyTutorial() {
		Debug.Log("start weapon assembly tutorial");
		StartCoroutine(WeaponAssemblyTutorialHelper());
	}

	IEnumerator WeaponAssemblyTutorialHelper() {
		yield return null;
		
		GameObject levelUpPanel = GameObject.Find("LevelUpPanel(Clone)");
		while (levelUpPanel != null) yield return null;
		
		clearAllMessages();
		
		WeaponID tutorialWeapon = WeaponID.SplatoonGun;
		WeaponInfo tutorialWeaponInfo = Singleton<WeaponModel>.instance.GetWeaponInfo(tutorialWeapon);
		WeaponCategory tutorialWeaponCategory = tutorialWeaponInfo.weaponCategory;


		// Sets the tutorial weapon's assemble time to 0.05 through a setter that takes this
		// narrator.
		tutorialWeaponInfo.SetAssembleTimeFromNarrator(.05f,this);
		
		// Drops a gotcha ball carrying the first part ID at the boss's head, then raises that
		// part's count by one less than required and the other two parts by their full counts;
		// weaponParts must have at least three entries.
		Singleton<StageController>.instance.DropGotchaBall((Vector2)Singleton<BossController>.instance.GetLocalBoss().head.transform.position,
		                                                   tutorialWeaponInfo.weaponParts[0].weaponPartID);

		if (tutorialWeaponInfo.weaponParts[0].weaponPartCount > 1) {
			Singleton<WeaponModel>.instance.UpdateWeaponPartCountByOffset(tutorialWeaponInfo.weaponParts[0].weaponPartID,
		                                                    tutorialWeaponInfo.weaponParts[0].weaponPartCount - 1);
		}

		Singleton<WeaponModel>.instance.UpdateWeaponPartCountByOffset(tutorialWeaponInfo.weaponParts[1].weaponPartID, tutorialWeaponInfo.weaponParts[1].weaponPartCount);
		Singleton<WeaponModel>.instance.UpdateWeaponPartCountByOffset(tutorialWeaponInfo.weaponParts[2].weaponPartID, tutorialWeaponInfo.weaponParts[2].weaponPartCount);

		// Gold equal to the unlock cost is granted, and a save is requested before any message
		// appears.
		Singleton<PlayerModel>.instance.AddGold(tutorialWeaponInfo.unlockCost);
		
		Singleton<SaveModel>.instance.Save(true);
		
		closeImmunity = true;
		
		PlayMessage(NarratorMessageID.PartsPickUp);
		
		GameObject gotchaBall = GameObject.Find("GotchaballPrefab(Clone)");
		// Waits until the ball object is gone or the menu is opened, whichever comes first;
		// Unity's null check becomes true once the ball is destroyed.
		introMenuOpened = false;
		
		while (gotchaBall != null && !introMenuOpened) yield return null;
		
		// If the menu is already open, the pick-up prompt is dropped and the remaining items
		// collected; otherwise the menu button is highlighted with the blocker up until the player
		// opens it.
		if (introMenuOpened) {
			closeImmunity = false;
			
			RemoveMessage(NarratorMessageID.PartsPickUp);
			PlayMessage(NarratorMessageID.AssembleWeapon0);
			RemoveMessage(NarratorMessageID.AssembleWeapon0);
			
			closeImmunity = true;
			
			DroppedItem.CollectAllItemsNow();
			
			yield return new WaitForSeconds(.3f);
		} else {					
			closeImmunity = false;
			
			RemoveMessage(NarratorMessageID.PartsPickUp);

			closeImmunity = true;
			
			PlayMessage(NarratorMessageID.AssembleWeapon0);
			
			introMenuOpened = false;
			
			HighlightObject(hud.menuButton.gameObject, true,true, false, .5f * Vector3.down);
			
			while (!introMenuOpened) yield return null;
			
			DroppedItem.CollectAllItemsNow();
			
			closeImmunity = false;
			
			RemoveMessage(NarratorMessageID.AssembleWeapon0);
			
			UnhighlightAll();
			
			yield return new WaitForSeconds(.3f);
		}
		
		// Switches to the first menu tab through the toggle group that is the weapons tab's
		// parent.
		Singleton<HUD>.instance.weaponsTab.transform.parent.GetComponent<tk2dUIToggleButtonGroup>().SelectedIndex = 0;
		
		WeaponPanel weaponPanel = hud.weaponsPanel.GetComponent<WeaponPanel>();
		
		// Reinitialises every weapon item, inactive ones included, one category per frame; enum
		// values with no matching scroll list are skipped.
		foreach (WeaponCategory weaponCategory in Enum.GetValues(typeof(WeaponCategory))) {
			int whichCategory = (int)weaponCategory;
			
			if (whichCategory < 0 || whichCategory >= weaponPanel.weaponScrollLists.Length) continue;
			
			WeaponPanelItem[] items = weaponPanel.weaponScrollLists[whichCategory].gameObject.transform.GetComponentsInChildren<WeaponPanelItem>(true);
			
			foreach (WeaponPanelItem wpi in items) {
				wpi.Initialize(wpi.weapon);
			}
			
			yield return null;
		}
		
		weaponPanel.weaponCategoriesGroup.SelectedIndex = (int)tutorialWeaponCategory;
		
		WeaponPanelItem[] categoryItems = weaponPanel.weaponScrollLists[(int)tutorialWeaponCategory].gameObject.transform.GetComponentsInChildren<WeaponPanelItem>(true);
		
		WeaponPanelItem selectableItem = null;
		foreach (WeaponPanelItem wpi in categoryItems) {
			if (wpi.weapon == tutorialWeapon) {
				selectableItem = wpi;
				break;
			}
		}
		
		// Unlike in the intro, the scroll is unconditional, and the list stays locked until the
		// end of the tutorial.
		weaponPanel.weaponScrollLists[(int)tutorialWeaponCategory].ScrollToItem(selectableItem.transform.parent.GetComponent<UIListItemContainer>(), 0f);
		weaponPanel.weaponScrollLists[(int)tutorialWeaponCategory].touchScroll = false;
		
		HighlightObject(selectableItem.gameObject, true,true, false, .5f * Vector3.down);
		selectableItem.weaponIcon.color = Color.white;
		
		closeImmunity = true;
		
		PlayMessage(NarratorMessageID.AssembleWeapon0);
		
		// introWeaponBought serves as the generic pressed flag for each step below.
		introWeaponBought = false;
		
		selectableItem.selectButton.AddInputDelegate(IntroSequenceSelectedButtonClicked);
		while (!introWeaponBought) yield return null;
		
		UnhighlightAll();
		
		selectableItem.selectButton.RemoveInputDelegate(IntroSequenceSelectedButtonClicked);
		
		yield return new WaitForSeconds(.25f);
		
		// Expects the tap to have opened an AssemblyPanel within 0.25 s; its assemble button is
		// the next highlight target.
		GameObject panelGO = GameObject.Find("AssemblyPanel(Clone)");
		AssemblyPanel panelScript = panelGO.GetComponent<AssemblyPanel>();
		
		closeImmunity = false;
		RemoveMessage(NarratorMessageID.AssembleWeapon0);
		closeImmunity = true;
		
		PlayMessage(NarratorMessageID.AssembleWeapon1);
		HighlightObject(panelScript.assembleButton.gameObject, true,true,false, .5f * Vector3.up);
		
		introWeaponBought = false;
		
		panelScript.assembleButton.OnClick += IntroSequenceOtherButtonClicked;
		while (!introWeaponBought) yield return null;
		
		panelScript.assembleButton.OnClick -= IntroSequenceOtherButtonClicked;
		
		UnhighlightAll();
		
		yield return new WaitForSeconds(.05f);
		
		closeImmunity = false;
		
		RemoveMessage(NarratorMessageID.AssembleWeapon1);
		// The item is highlighted again without an arrow while assembly runs; the step ends when
		// the weapon's level leaves Locked.
		HighlightObject(selectableItem.gameObject, true,false, false, .5f * Vector3.down);
		selectableItem.weaponIcon.color = Color.white;
		
		closeImmunity = true;
		
		PlayMessage(NarratorMessageID.AssembleWeapon2);
		
		while (tutorialWeaponInfo.WeaponLevel == WeaponLevel.Locked) yield return null;
		
		closeImmunity = false;
		
		RemoveMessage(NarratorMessageID.AssembleWeapon2);
		
		closeImmunity = true;
		
		PlayMessage(NarratorMessageID.AssembleWeapon3);
		
		yield return new WaitForSeconds(1f);
		
		// A third highlight, with the arrow 0.85 down; the final tap ends the tutorial, and
		// scrolling is unlocked.
		HighlightObject(selectableItem.gameObject, true,true, false, .85f * Vector3.down);
		
		introWeaponBought = false;
		selectableItem.selectButton.AddInputDelegate(IntroSequenceSelectedButtonClicked);
		while (!introWeaponBought) yield return null;
		
		UnhighlightAll();

		selectableItem.selectButton.RemoveInputDelegate(IntroSequenceSelectedButtonClicked);
		
		closeImmunity = false;
		
		RemoveMessage(NarratorMessageID.AssembleWeapon3);
		
		weaponPanel.weaponScrollLists[(int)tutorialWeaponCategory].touchScroll = true;
		 	
		Singleton<AnalyticsModel>.instance.LogTutorialFinished("WorkshopTutorial");
	}
	

	//-----------------------------
	// New Weapon selected stuff
	//-----------------------------
	
	void WeaponSelected(WeaponID selectedWeapon){
		// Maps the selected weapon to one intro message per weapon family. Branches are tested in
		// order and the first match wins, so IDs listed twice take the earlier one: Spas12 gets
		// IntroGuns, and EnergySword and HandAxe get IntroMeleeWeapon. Each message still passes
		// canShow and the duplicate check, and unlisted weapons queue nothing.
		if (selectedWeapon == WeaponID.FPSSwatter || selectedWeapon == WeaponID.MakeItRain
		    || selectedWeapon == WeaponID.PoopOnStick || selectedWeapon == WeaponID.SelfieStick)
		{
			PlayMessage(NarratorMessageID.IntroFPSMelee);
		}
		else if (selectedWeapon == WeaponID.Dart || selectedWeapon == WeaponID.Thumbtack || selectedWeapon == WeaponID.Fireworks
		         || selectedWeapon == WeaponID.Coin || selectedWeapon == WeaponID.PokerCard || selectedWeapon== WeaponID.Needle
		         || selectedWeapon == WeaponID.Sai || selectedWeapon == WeaponID.Shuriken || selectedWeapon == WeaponID.WoodenBox
		         || selectedWeapon == WeaponID.Boomarang || selectedWeapon == WeaponID.Arrow || selectedWeapon == WeaponID.NinjaStar
		         || selectedWeapon == WeaponID.ICBM || selectedWeapon == WeaponID.FlyingBird || selectedWeapon == WeaponID.ExplodingKunai
		         || selectedWeapon == WeaponID.GlowingDisc)
		{
			PlayMessage(NarratorMessageID.IntroAimWeapon);
		}
		
		else if (selectedWeapon == WeaponID.WaterBalloon || selectedWeapon == WeaponID.Dessert || selectedWeapon == WeaponID.Watermelon
		         || selectedWeapon == WeaponID.Apple || selectedWeapon == WeaponID.Tomato || selectedWeapon == WeaponID.Egg
		         || selectedWeapon == WeaponID.Kiwi)
		{
			PlayMessage(NarratorMessageID.IntroEggs);
		}
		
		else if (selectedWeapon == WeaponID.Taser || selectedWeapon == WeaponID.NailGun || selectedWeapon == WeaponID.RecordGun
		         || selectedWeapon == WeaponID.BBGun || selectedWeapon == WeaponID.MP5 || selectedWeapon == WeaponID.Beretta
		         || selectedWeapon == WeaponID.P90 || selectedWeapon == WeaponID.ACR || selectedWeapon == WeaponID.SCAR
		         || selectedWeapon == WeaponID.TommyGun || selectedWeapon == WeaponID.M249 || selectedWeapon == WeaponID.GDaddy
		         || selectedWeapon == WeaponID.SteampunkGun || selectedWeapon == WeaponID.M4CQBR || selectedWeapon == WeaponID.USP 
		         || selectedWeapon == WeaponID.DesertEagle || selectedWeapon == WeaponID.XM8 || selectedWeapon == WeaponID.RPG7
		         || selectedWeapon == WeaponID.BenelliM3 || selectedWeapon == WeaponID.AUG || selectedWeapon == WeaponID.DragunovSVD
		         || selectedWeapon == WeaponID.G36 || selectedWeapon == WeaponID.HK417 || selectedWeapon == WeaponID.Luger
		         || selectedWeapon == WeaponID.M14 || selectedWeapon == WeaponID.ChainGun || selectedWeapon == WeaponID.Spas12
		         || selectedWeapon == WeaponID.M4A1SOPMOD || selectedWeapon == WeaponID.AK47 || selectedWeapon == WeaponID.MAC11
		         || selectedWeapon == WeaponID.FragCannon || selectedWeapon == WeaponID.Minigun || selectedWeapon == WeaponID.MK14Mod1
		         || selectedWeapon == WeaponID.Crossbow || selectedWeapon == WeaponID.Bazooka || selectedWeapon == WeaponID.FlareGun
		         || selectedWeapon == WeaponID.DiscBlaster || selectedWeapon == WeaponID.TadpoleGun || selectedWeapon == WeaponID.CementGun
		         || selectedWeapon == WeaponID.BitGun || selectedWeapon == WeaponID.BeamGun || selectedWeapon == WeaponID.DiarrheaGun)
		{
			PlayMessage(NarratorMessageID.IntroGuns);
		}
		
		else if (selectedWeapon == WeaponID.RCHomingPlane || selectedWeapon == WeaponID.DeliveryDrone || selectedWeapon == WeaponID.ArrowStorm
		         || selectedWeapon == WeaponID.CaptShield || selectedWeapon == WeaponID.Thwomp || selectedWeapon == WeaponID.HomingMissile
		         || selectedWeapon == WeaponID.AirStrike || selectedWeapon == WeaponID.SlowMissile || selectedWeapon == WeaponID.JavelinLauncher
		         || selectedWeapon == WeaponID.Blowfish || selectedWeapon == WeaponID.FPSGrenadeLauncher || selectedWeapon == WeaponID.FluVirus
		         || selectedWeapon == WeaponID.HomingChicken || selectedWeapon == WeaponID.Banana || selectedWeapon == WeaponID.MarioPlant
		         || selectedWeapon == WeaponID.Mosquito || selectedWeapon == WeaponID.StickFighter || selectedWeapon == WeaponID.PoopMonkey
		         || selectedWeapon == WeaponID.ExplodingWhale || selectedWeapon == WeaponID.DankMemes || selectedWeapon == WeaponID.ToySoldier
		         || selectedWeapon == WeaponID.AttackDrone || selectedWeapon == WeaponID.Cloud)
		{
			PlayMessage(NarratorMessageID.IntroTapToCreate);
		}
		
		else if (selectedWeapon == WeaponID.Paintball || selectedWeapon == WeaponID.SplatoonGun || selectedWeapon == WeaponID.DuelShot
		         || selectedWeapon == WeaponID.WaltherP38 || selectedWeapon == WeaponID.Spas12 || selectedWeapon == WeaponID.M4Carbine
		         || selectedWeapon == WeaponID.Magnum || selectedWeapon == WeaponID.AK74U || selectedWeapon == WeaponID.F2000Tactical
		         || selectedWeapon == WeaponID.M16A1 || selectedWeapon == WeaponID.AA12 || selectedWeapon == WeaponID.Shotgun
		         || selectedWeapon == WeaponID.M1911 || selectedWeapon == WeaponID.Uzi || selectedWeapon == WeaponID.MK46
		         || selectedWeapon == WeaponID.SniperRifle || selectedWeapon == WeaponID.UFO)
		{
			PlayMessage(NarratorMessageID.IntroFPSWeapon);
		}
		
		else if (selectedWeapon == WeaponID.SlapWheel || selectedWeapon == WeaponID.Crowbar || selectedWeapon == WeaponID.Plank
		         || selectedWeapon == WeaponID.HandAxe || selectedWeapon == WeaponID.BarrelHammer || selectedWeapon == WeaponID.EnergySword
		         || selectedWeapon == WeaponID.Wiimote || selectedWeapon == WeaponID.CloudSword || selectedWeapon == WeaponID.FireballSword
		         || selectedWeapon == WeaponID.MagicWand)
		{
			PlayMessage(NarratorMessageID.IntroMeleeWeapon);
		}
		
		else if (selectedWeapon == WeaponID.SamuraiSword || selectedWeapon == WeaponID.Chainsaw || selectedWeapon == WeaponID.Drill
		         || selectedWeapon == WeaponID.EnergySword || selectedWeapon == WeaponID.BuzzSaw || selectedWeapon == WeaponID.ChainsawGrenadeLauncher
		         || selectedWeapon == WeaponID.Brander)
		{
			PlayMessage(NarratorMessageID.IntroSlashWeapon);
		}
		
		else if (selectedWeapon == WeaponID.Grenade || selectedWeapon == WeaponID.Caltrops || selectedWeapon == WeaponID.FuseBomb
		         || selectedWeapon == WeaponID.Landmine || selectedWeapon == WeaponID.GasGrenade || selectedWeapon == WeaponID.Flashbang
		         || selectedWeapon == WeaponID.Dynamite || selectedWeapon == WeaponID.ShockGrenade || selectedWeapon == WeaponID.StickyBomb
		         || selectedWeapon == WeaponID.TimeBomb || selectedWeapon == WeaponID.MiniBombs || selectedWeapon == WeaponID.SeaUrchin
		         || selectedWeapon == WeaponID.Parasite || selectedWeapon == WeaponID.BrainLeech || selectedWeapon == WeaponID.Fireball)
		{
			PlayMessage(NarratorMessageID.IntroGrenade);
		}
		
		else if (selectedWeapon == WeaponID.Lightbulb)
		{
			PlayMessage(NarratorMessageID.IntroPlates);
		}
		
		else if (selectedWeapon == WeaponID.ButcherKnife || selectedWeapon == WeaponID.HandAxe || selectedWeapon == WeaponID.Machete)
		{
			PlayMessage(NarratorMessageID.IntroSilverBlade);
		}
		
		else if (selectedWeapon == WeaponID.Dagger)
		{
			PlayMessage(NarratorMessageID.IntroExactoKnife);
		}

		else if (selectedWeapon == WeaponID.Cannon)
		{
			PlayMessage(NarratorMessageID.IntroCannon); 
		}
	}
	
	//-----------------------------
	// first fianisher use
	//-----------------------------
	
	public void DoFinisherTutorial(){
		// Runs only while FinisherFirstTime can still be shown.
		if (!Singleton<NarratorModel>.instance.GetNarratorMessageInfo (NarratorMessageID.FinisherFirstTime).canShow ()) {
			return;
		}
		StartCoroutine (FinisherTutorialHelper ());
	}
	
	IEnumerator FinisherTutorialHelper(){
		yield return null;
		// The finisher is made unfailable before the prompt appears.
		Singleton<FinisherController>.instance.SetFinisherFailable(false);
		
		clearAllMessages();
		
		closeImmunity = true;
		
		PlayMessage(NarratorMessageID.FinisherFirstTime);
		float stayTime = 3f;
		
		// Ends only once the first finisher action has happened and at least 3 s have passed: an
		// action at 1 s keeps the prompt until 3 s, and an action at 5 s ends it at 5 s.
		while(!Singleton<FinisherController>.instance.hasPerformedFirstAction || stayTime>0){
			stayTime-=Time.deltaTime;
			yield return null;
		}
		
		closeImmunity = false;
		
		RemoveMessage(NarratorMessageID.FinisherFirstTime);

		Singleton<AnalyticsModel>.instance.LogTutorialFinished("FinisherTutorial");


	}

	//------------------------
	// objectives button
	//------------------------
	void DoObjectiveButtonTutorial(){
		StartCoroutine (ObjectiveButtonTutorialHelper ());
	}

	void ObjectiveButtonPressedDelegate(){
		objectiveButtonPressed = true;
	}
	
	IEnumerator  ObjectiveButtonTutorialHelper(){
		hud.SetObjectiveButtonHidden (false,.5f);
		// Waits 0.51 s, just past the 0.5 s reveal, before clearing messages and highlighting.
		yield return new WaitForSeconds (.51f);
		clearAllMessages ();

		HighlightObject (hud.objectivesButton.gameObject,false, true, true, .4f * Vector3.down); 

		objectiveButtonPressed = false;
		hud.objectivesButton.OnClick += ObjectiveButtonPressedDelegate;
		
		// Also ends as soon as the game leaves the Game state, even without a press.
		while(Singleton<GameController>.instance.currentGameState==GameState.Game && !objectiveButtonPressed){
			yield return null;
		}
		
		hud.objectivesButton.OnClick -= ObjectiveButtonPressedDelegate;

		UnhighlightAll ();

		Singleton<AnalyticsModel>.instance.LogTutorialFinished("ObjectiveTutorial");
	}

	//------------------------
	// bird game soft tutorial
	//------------------------
	



	void PrimeBirdGameSoftTutorial(){
		// The two soft tutorials are mutually exclusive, and neither primes while the other is
		// armed. Priming only caches the tab group and hooks the menu button; nothing is shown
		// until the menu is opened.
		if (birdGameSoftTutorialPrimed || resetButtonSoftTutorialPrimed) {
			return;
		}
		if (Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame ()) {
			return;
		}
		Debug.Log("bird game soft tut primed primed");
		menuTabsBirdGameTut = hud.mainMenu.transform.Find("Top/Tabs").GetComponent<tk2dUIToggleButtonGroup>();
		hud.menuButton.OnClick += BirdGameMenuButtonPressedHandler;
		birdGameSoftTutorialPrimed = true;
	}
	void BirdGameMenuButtonPressedHandler(){
		// Checked first on every menu press, so a player who has played while still primed is
		// unhooked here.
		if (Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame ()) {
			//annoying but player's can (rarely) not have the button registed as reset (but have still played)
			UnhighlightAll ();
			UnprimeBirdGameTutorial ();
			return;
		}
		
		// Acts only if the menu is open when this click handler runs: with tab 2 selected the bird
		// game button is highlighted, otherwise tab 2 is highlighted and a coroutine waits for it.
		if (hud.IsMainMenuOpen()) {
			if(menuTabsBirdGameTut.SelectedIndex==2){
				HighlightBirdGameButton();
			}else{
				HighlightObject(menuTabsBirdGameTut.ToggleBtns[2].gameObject,false, true, true, Vector3.zero);
				StartCoroutine(TabHighlightedHelper());
			}
		}
	}
	IEnumerator TabHighlightedHelper(){
		// Waits while the menu stays open on another tab and stops if the bird game gets played;
		// after a one-frame pause, the highlight moves to the button only if tab 2 ended up
		// selected.
		while (hud.IsMainMenuOpen ()&& menuTabsBirdGameTut.SelectedIndex != 2) {
			yield return null;
			
			if (Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame ()) {
				//annoying but player's can (rarely) not have the button registed as reset (but have still played)
				UnhighlightAll ();
				yield break;
			}
		}

		UnhighlightAll ();
		yield return null;

		if (menuTabsBirdGameTut.SelectedIndex == 2) {
			HighlightBirdGameButton();					
		}
	}
	void HighlightBirdGameButton(){
		if (Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame()) {
			//annoying but player's can (rarely) not have the button registed as reset (but have still played)
			UnhighlightAll ();
			return;
		}

		HighlightObject (hud.storePanel.GetComponent<StorePanel> ().storeScollList.GetComponentInChildren<BirdGameButton> ().birdGameButton.gameObject,false, true, true, Vector3.zero);
		PlayMessage (NarratorMessageID.BirdGameIntro);
		StartCoroutine (BirdGamebuttonHighlightedHelper ());
	}
	/// <summary>
	/// Keeps the button highlighted until the menu closes, the game is played or the tab changes;
	/// leaving for another tab with the menu still open puts the highlight back on tab 2, so the
	/// two coroutines alternate.
	/// </summary>
	IEnumerator BirdGamebuttonHighlightedHelper(){		
		while (hud.IsMainMenuOpen () 
		    && !Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame () 
		       && menuTabsBirdGameTut.SelectedIndex ==2) {
			yield return null;
		}
		if (Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame ()) {
			RemoveMessage(NarratorMessageID.BirdGameIntro);
		}
		UnhighlightAll ();
		if (hud.IsMainMenuOpen () 
		    && menuTabsBirdGameTut.SelectedIndex !=2 
		    && !Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame ()) {
			HighlightObject(menuTabsBirdGameTut.ToggleBtns[2].gameObject,false, true, true, Vector3.zero);
				StartCoroutine(TabHighlightedHelper());
		}
	}
	
	/// <summary>
	/// Unhooks the menu button and primes the reset tutorial if it now qualifies, since the two
	/// cannot be armed together.
	/// </summary>
	void UnprimeBirdGameTutorial(){
		hud.menuButton.OnClick -= BirdGameMenuButtonPressedHandler;
		birdGameSoftTutorialPrimed = false;
		
		if(!Singleton<NarratorModel>.instance.HasUsedResetButton()
		   && Singleton<PlayerModel>.instance.level >= GHConst.LEVEL_TO_VERIFY_RESET_BUTTON_USED){
			PrimeResetButtonSoftTutorial();
		}

		Singleton<AnalyticsModel>.instance.LogTutorialFinished("BirdGameSoftTutorial");
	}

	//-------------------------
	// fav menu tutorial
	//-------------------------

	public void DoFavMenuTutorial(){
		if(Singleton<NarratorModel>.instance.HasOpenedFavMenu()){
			return;
		}
		
		// The favourites panel is unhidden at once; the prompt waits one frame, then for the main
		// menu to close.
		Singleton<HUD>.instance.SetFavouritesPanelHidden(false);
		
		StartCoroutine(FavMenuTutorialHelper());
	}
	IEnumerator FavMenuTutorialHelper(){
		yield return null;
		
		while (hud.IsMainMenuOpen()) {
			yield return null;
		}

		PlayMessage (NarratorMessageID.FavMenuIntro);

		// Targets the favourites panel's child named Button; the highlight stays until
		// NarratorModel reports the menu as opened.
		HighlightObject (Singleton<HUD>.instance.favouritesPanel.transform.FindChild("Button").gameObject, false, true, true, .25f * Vector3.down);
		while (!Singleton<NarratorModel>.instance.HasOpenedFavMenu()) {
			yield return null;
		}

		UnhighlightAll ();
		
		Singleton<AnalyticsModel>.instance.LogTutorialFinished("FavMenuSoftTutorial");
	}
	//------------------------
	// reset button soft tutorial
	//------------------------
	
	void PrimeResetButtonSoftTutorial(){
		if (resetButtonSoftTutorialPrimed || birdGameSoftTutorialPrimed) {
			return;
		}
		if (Singleton<NarratorModel>.instance.HasUsedResetButton()) {
			return;
		}
		Debug.Log("reset button soft tut  primed");
		menuTabsResetButtonTut = hud.mainMenu.transform.Find("Top/Tabs").GetComponent<tk2dUIToggleButtonGroup>();
		hud.menuButton.OnClick += ResetMenuButtonPressedHandler;
		resetButtonSoftTutorialPrimed = true;
	}
	void ResetMenuButtonPressedHandler(){
		// Starts the walkthrough only if the menu is open after the click, and each such press
		// starts a new coroutine.
		if (hud.IsMainMenuOpen ()) {
			StartCoroutine(ResetTutorialHelper());
		}
	}
	IEnumerator ResetTutorialHelper(){
		
		// Waits for tab 0, then highlights the reset button with the arrow 0.25 up and 0.01 left.
		while (menuTabsResetButtonTut.SelectedIndex != 0) {
			yield return null;
		}		
		
		HighlightObject(hud.resetButton.gameObject,false, true, true, .25f * Vector3.up+.01f*Vector3.left  );
		PlayMessage(NarratorMessageID.ResetButtonIntro);
		
		//either player presss button or leaves menu
		while (!Singleton<NarratorModel>.instance.HasUsedResetButton () 
		       && hud.IsMainMenuOpen ()&& menuTabsResetButtonTut.SelectedIndex == 0) {
			yield return null;
		}		
		UnhighlightAll ();
		// If the button was used, this tutorial unhooks and hands over to the bird game. If the
		// menu is still open on another tab, it waits for tab 0 and restarts this coroutine. If
		// the menu closed, it stops until the next menu press.
		if (Singleton<NarratorModel>.instance.HasUsedResetButton()) {
			UnprimeResetButtonTutorial();		
		} else if (hud.IsMainMenuOpen ()) {
			while (hud.IsMainMenuOpen () 
			       && menuTabsResetButtonTut.SelectedIndex != 0) {
				yield return null;
			}

			if(hud.IsMainMenuOpen()){
			StartCoroutine(ResetTutorialHelper());
			}
		}
	}
	void UnprimeResetButtonTutorial(){
		// Mirrors UnprimeBirdGameTutorial: unhooks the menu button and may prime the bird game
		// tutorial.
		hud.menuButton.OnClick -= ResetMenuButtonPressedHandler;
		resetButtonSoftTutorialPrimed = false;
		
		if(!Singleton<NarratorModel>.instance.HasPlayerPlayedBirdgame()
		   && Singleton<PlayerModel>.instance.level >= GHConst.LEVEL_TO_VERIFY_BIRD_GAME_PLAYED){
			Debug.Log("bird game primed from end of reset");
			PrimeBirdGameSoftTutorial();
		}

		Singleton<AnalyticsModel>.instance.LogTutorialFinished("ResetButtonSoftTutorial");
	}
}
