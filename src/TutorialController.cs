/*
 * Shows tutorial hints in a fading panel and runs the scripted sequence of the tutorial level.
 * StartTutorialLevel fills a queue with waits and tutorials, and PlayQueue runs them one by one; a
 * Tutorial element keeps the queue blocked until EndCurrentTutorial ends it. Each action tutorial
 * sets currentTutorial, subscribes SucceedStep to a player action event and its own end handler to
 * OnSucceed, then shows a localized message; once the step count reaches tutMaxStep, the end
 * handler unsubscribes, fades out and releases the queue. Emblem tutorials run outside the queue
 * and execute the stored skill when they end. Init must run before any tutorial that uses
 * attackingObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialController : NotificationTweener 
{
	public delegate void TutorialEvent();

	public TutorialEvent OnComplete;
	public TutorialEvent OnSucceed;

	public enum TutorialType {
		NONE,
		Joystick,
		Attack,
		Dash,
		Skill,
		HeavyAttack,
		JumpAttack,
		Uppercut,
		CircularAttack,
		Chest,
		Compass,
		Emblem
	}
	
	public UILabel headline;
	public UILabel description;
	public UILabel counter;
	public UISprite[] buttonGraphics;
	public UISprite background;
	public Transform container;

	[HideInInspector]
	public bool tutAttackIntroduced = false;
	[HideInInspector]
	public bool tutDashIntroduced = false;
	[HideInInspector]
	public bool tutCompassIntroduced = false;
	[HideInInspector]
	public bool tutSpellIntroduced = false;

	/// <summary>
	/// Holds waits and tutorials in play order, filled by AddTutorialsForTutorialLevel and drained
	/// by PlayQueue or Next.
	/// </summary>
	private Queue<QueueElement> tutorials = new Queue<QueueElement>();

	private TutorialType currentTutorial = TutorialType.NONE;
	private TutorialType previousTutorial = TutorialType.NONE;
	public bool HasTutorialRunning { get { return currentTutorial != TutorialType.NONE; } }

	public bool SkillTutorialActive
	{
		get { return currentTutorial == TutorialType.Emblem; }
	}

	private bool tutorialVisible = false;
	/// <summary>
	/// True when no fade-out is pending; TutorialCompass refuses to start while it is false.
	/// </summary>
	private bool fadeOutFinished = true;
	private int tutMaxStep = 0;
	private int tutCurStep = 0;
	private Vector3 pos;
	private PlayerAttackingObject attackingObject;
	private Skill tutorialSkill;
	private Tutorial tutorial;

	private void Start()
	{
		// Keeps the container's base position so ShowMessage only changes its x coordinate.
		pos = container.localPosition;

		currentTutorial = TutorialType.NONE;
	}

	public void Init()
	{
		// attackingObject stays null until this runs, so every action tutorial needs Init to be
		// called first.
		attackingObject = FindObjectOfType<PlayerAttackingObject>();
		AddAlphaElements(new GameObject[]{headline.gameObject, description.gameObject, counter.gameObject, background.gameObject});

		foreach(UISprite buttonGraphic in buttonGraphics)
		{
			AddAlphaElements(new GameObject[]{buttonGraphic.gameObject});
			// Button icons start fully transparent and become visible only through the inherited
			// fades.
			buttonGraphic.alpha = 0f;
		}
	}

	public void StartTutorialLevel()
	{
		AddTutorialsForTutorialLevel();
		Game.Instance.StartCoroutine(PlayQueue());
	}

	public override void Show()
	{
		// Fades in only when a tutorial is set and the panel is not already showing, and marks a
		// fade-out as pending.
		if(currentTutorial != TutorialType.NONE && !tutorialVisible)
		{
			FadeIn();
			tutorialVisible = true;
			fadeOutFinished = false;
		}
	}

	public override void Hide()
	{
		// Clears both flags at once, so a new compass tutorial can start right after a hide.
		tutorialVisible = false;
		fadeOutFinished = true;
		base.Hide();
	}

	protected override void FinishedFadeOut()
	{
		// Runs when a fade-out completes: raises OnComplete first, then marks the fade as
		// finished.
		base.FinishedFadeOut();

		if(OnComplete != null)
			OnComplete();

		UpdateTutorials();

		fadeOutFinished = true;
	}

	private IEnumerator PlayQueue()
	{
		// The coroutine runs on Game.Instance; each yield waits for the element's own coroutine,
		// so a Tutorial holds the queue until End is called on it.
		while (tutorials.Count > 0)
		{
			var element = tutorials.Dequeue();
			if (element is Tutorial)
			{
				// Kept so EndCurrentTutorial can release this element when its tutorial ends.
				tutorial = element as Tutorial;
			}
			yield return Game.Instance.StartCoroutine(element.Start());
		}
	}
	
	private void AddTutorialsForTutorialLevel()
	{
		// The joystick tutorial comes first and only with touch controls, after 1.5 s; the attack
		// follows after 1 s, and each later tutorial waits this 2 s.
		float time = 2.0F;

		//ADD TUTORIAL IF USING TOUCH CONTROLS
		if(Options.HasTouchControls)
		{
			tutorials.Enqueue(new WaitQueueElement(1.5F));
			var tutJoystick = new Tutorial(TutorialType.Joystick, TutorialJoystick);
			tutorials.Enqueue(tutJoystick);
		}
		
		tutorials.Enqueue(new WaitQueueElement(1.0F));
		var tutAttack = new Tutorial(TutorialType.Attack, TutorialAttack);
		tutorials.Enqueue(tutAttack);
		
		tutorials.Enqueue(new WaitQueueElement(time));
		var tutDash = new Tutorial(TutorialType.Dash, TutorialDash);
		tutorials.Enqueue(tutDash);
		
		tutorials.Enqueue(new WaitQueueElement(time));
		var tutUppercut = new Tutorial(TutorialType.Uppercut, TutorialUppercut);
		tutorials.Enqueue(tutUppercut);

		tutorials.Enqueue(new WaitQueueElement(time));
		var tutJumpAttack = new Tutorial(TutorialType.JumpAttack, TutorialJumpAttack);
		tutorials.Enqueue(tutJumpAttack);

		tutorials.Enqueue(new WaitQueueElement(time));
		var tutCircularAttack = new Tutorial(TutorialType.CircularAttack, TutorialCircularAttack);
		tutorials.Enqueue(tutCircularAttack);
		
		tutorials.Enqueue(new WaitQueueElement(time));
		var tutHeavyAttack= new Tutorial(TutorialType.HeavyAttack, TutorialHeavyAttack);
		tutorials.Enqueue(tutHeavyAttack);

		tutorials.Enqueue(new WaitQueueElement(time));
		var tutChest = new Tutorial(TutorialType.Chest, TutorialChest);
		tutorials.Enqueue(tutChest);
	}

	private void Next()
	{
		// Starts a single element without waiting for it; an empty queue does nothing.
		if (tutorials.Count > 0)
		{
			var element = tutorials.Dequeue();
			if (element is Tutorial)
			{
				tutorial = element as Tutorial;
			}
			StartCoroutine(element.Start());
		}
	}

	private void UpdateTutorials()
	{
		if(HasTutorialRunning)
			return;
	}

	private void EndCurrentTutorial()
	{
		// Ending the element lets its Start coroutine leave its loop, so the queue moves on.
		if(tutorial != null)
		{
			tutorial.End();
			tutorial = null;
		}
	}

	#region TutorialJoystick
	// ------------------------ JOYSTICK ------------------------ //
	public void TutorialJoystick()
	{
		// Has no step count; it ends only when TutorialJoystickEnd is called, as
		// TutorialJoystickZone does on exit.
		currentTutorial = TutorialType.Joystick;
		ShowTutorialMessage("Joystick");
	}

	public void TutorialJoystickEnd()
	{
		previousTutorial = currentTutorial;
		currentTutorial = TutorialType.NONE;
		FadeOut();
		EndCurrentTutorial();
	}
	#endregion

	#region TutorialChest
	// ------------------------ CHEST ------------------------ //
	public void TutorialChest()
	{
		tutMaxStep = 1;
		currentTutorial = TutorialType.Chest;
		// The chest hint has no player action to wait for; it ends on the next fade-out through
		// OnFadeOut.
		OnFadeOut += TutorialChestEnd;
		ShowTutorialMessage("Chest");
		StartCoroutine(TimeOut());
	}
	
	private void TutorialChestEnd()
	{
		OnFadeOut -= TutorialChestEnd;
		previousTutorial = currentTutorial;
		currentTutorial = TutorialType.NONE;
		EndCurrentTutorial();
	}
	#endregion

	#region TutorialCompass
	// ------------------ COMPASS ------------------------ //

	public bool TutorialCompass()
	{
		// Starts only when no tutorial is running and the last fade-out has finished; otherwise it
		// shows nothing and returns false.
		if(!HasTutorialRunning && fadeOutFinished)
		{
			currentTutorial = TutorialType.Compass;
			tutMaxStep = 1;
			currentTutorial = TutorialType.Compass;
			OnFadeOut += TutorialCompassEnd;
			ShowTutorialMessage("CompassGotLost", "compass");
			StartCoroutine(TimeOut());
			return true;
		}
		return false;
	}

	private void TutorialCompassEnd()
	{
		OnFadeOut -= TutorialCompassEnd;
		previousTutorial = currentTutorial;
		currentTutorial = TutorialType.NONE;
		EndCurrentTutorial();

	}
	#endregion

	#region TutorialAttack
	// ------------------ ATTACK ------------------------ //

	public void TutorialAttack()
	{
		tutAttackIntroduced = true;
		currentTutorial = TutorialType.Attack;
		// Three attacks are needed; the counter shows 0/3, 1/3, 2/3, 3/3.
		tutMaxStep = 3;
		attackingObject.OnAttack += SucceedStep;
		OnSucceed += TutorialAttackEnd;
		ShowTutorialMessage("Attack", Props.COMBO_ATTACK);
		// Also shows the first action button so the player can attack.
		Game.IngameGui.actionButton1.GetComponent<ButtonTweener>().StartUnit(0.1F);
		Game.IngameGui.actionButton1.GetComponent<ButtonTweener>().Show();
	}

	private void TutorialAttackEnd()
	{
		attackingObject.OnAttack -= SucceedStep;
		OnSucceed -= TutorialAttackEnd;
		FadeOut();
		EndCurrentTutorial();
	}


	#endregion

	#region TutorialDash
	// ------------------------ DASH ------------------------ //
	private void TutorialDash()
	{
		tutDashIntroduced = true;
		currentTutorial = TutorialType.Dash;
		tutMaxStep = 1;
		attackingObject.OnDash += SucceedStep;
		OnSucceed += TutorialDashEnd;
		ShowTutorialMessage("Dash", Props.COMBO_DASH);
		Game.IngameGui.actionButton2.GetComponent<ButtonTweener>().StartUnit(0.1F);
		Game.IngameGui.actionButton2.GetComponent<ButtonTweener>().Show();
	}
	
	private void TutorialDashEnd()
	{
		attackingObject.OnDash -= SucceedStep;
		OnSucceed -= TutorialDashEnd;
		FadeOut();
		EndCurrentTutorial();
	}
	#endregion

	#region TutorialHeavyAttack
	// ------------------ HEAVY ------------------------ //

	public void TutorialHeavyAttack()
	{
		currentTutorial = TutorialType.HeavyAttack;
		tutMaxStep = 1;
		attackingObject.OnHeavyAttack += SucceedStep;
		OnSucceed += TutoralHeavyAttackSucceed;
		ShowTutorialMessage("HeavyAttack", Props.COMBO_HEAVYATTACK);	
	}
	
	private void TutoralHeavyAttackSucceed()
	{
		// The move counts as learned only after the player has done it once.
		Main.PlayerStats.comboHeavyAttackLearned = true;
		attackingObject.OnHeavyAttack -= SucceedStep;
		OnSucceed -= TutoralHeavyAttackSucceed;
		FadeOut();
		EndCurrentTutorial();
	}

	#endregion

	#region TutorialJumpAttack
	// ------------------ JUMPATTACK ------------------------ //

	public void TutorialJumpAttack()
	{
		currentTutorial = TutorialType.JumpAttack;
		tutMaxStep = 1;
		attackingObject.OnJumpAttack += SucceedStep;
		OnSucceed += TutorialJumpAttackEnd;
		ShowTutorialMessage("JumpAttack", Props.COMBO_JUMPATTACK);
	}

	private void TutorialJumpAttackEnd()
	{
		Main.PlayerStats.comboJumpAttackLearned = true;
		attackingObject.OnJumpAttack -= SucceedStep;
		OnSucceed -= TutorialJumpAttackEnd;
		FadeOut();
		EndCurrentTutorial();
	}

	#endregion

	#region TutorialUppercut
	// ------------------ UPPERCUT ------------------------ //

	public void TutorialUppercut()
	{
		currentTutorial = TutorialType.Uppercut;
		tutMaxStep = 1;
		attackingObject.OnUppercut += SucceedStep;
		OnSucceed += TutorialUppercutSucceed;
		ShowTutorialMessage("Uppercut", Props.COMBO_UPPERCUT);
	}

	private void TutorialUppercutSucceed()
	{
		Main.PlayerStats.comboUppercutLearned = true;
		attackingObject.OnUppercut -= SucceedStep;
		OnSucceed -= TutorialUppercutSucceed;
		FadeOut();
		EndCurrentTutorial();
	}

	#endregion

	#region TutorialCircularAttack
	// ------------------ CircularAttack ------------------------ //

	public void TutorialCircularAttack()
	{
		currentTutorial = TutorialType.CircularAttack;
		tutMaxStep = 1;
		attackingObject.OnCircleAttack += SucceedStep;
		OnSucceed += TutorialCircularAttackSucceed;
		ShowTutorialMessage("CircularAttack", Props.COMBO_CIRCLEATTACK);
	}

	private void TutorialCircularAttackSucceed()
	{
		Main.PlayerStats.comboCircleAttackLearned = true;
		attackingObject.OnCircleAttack -= SucceedStep;
		OnSucceed -= TutorialCircularAttackSucceed;
		FadeOut();
		EndCurrentTutorial();
	}

	#endregion

	#region messages
	// -------------- message general -------------- //
	private void ShowTutorialMessage(string tutorialName, params string[] buttonSprites)
	{
		// Lookups are keyed as "tutorials/<name>/name"; the "action" text is used when button
		// sprites are given, else "description".
		Main.XPath.Reset();
		string message = Main.XPath.GetLang("tutorials/" + tutorialName + "/name");
		string action=null;
		if (buttonSprites.Length > 0) {
						action = Main.XPath.GetLang ("tutorials/" + tutorialName + "/action");
				} else {
						action = Main.XPath.GetLang ("tutorials/" + tutorialName + "/description");
				}

		ShowMessage(message, action, buttonSprites);
	}
	
	private void ShowMessage(string headlineStr, string descrStr, params string[] buttonSprites)
	{
		// While a notification message is visible, no fade-in happens and only the texts are
		// updated.
		if(!Game.IngameGui.notificationManager.MessageVisible)
		{
			FadeIn();
			tutorialVisible = true;
		}

		headline.text = headlineStr;
		description.text = descrStr;
		
		// There are three button slots, so buttonGraphics needs at least three entries; sprites
		// past the third are ignored and unused slots are hidden.
		for(int i=0;i<3;i++)
		{
			if(buttonSprites.Length>i)
			{
				buttonGraphics[i].spriteName = "tutorial_" + buttonSprites[i];
				NGUITools.SetActive(buttonGraphics[i].gameObject, true);
			}
			else
			{
				NGUITools.SetActive(buttonGraphics[i].gameObject, false);
			}
		}
		
		float fullWidth = description.relativeSize.x * description.transform.localScale.x;
		// Centres the text and 28-unit icons: fullWidth 200 with 2 icons gives 200 - (200 + 56) /
		// 2 = 72.
		pos.x = fullWidth - (fullWidth + 28 * buttonSprites.Length) / 2;
		container.localPosition = pos;
		// The counter appears only for tutorials with more than one step.
		NGUITools.SetActive(counter.gameObject, tutMaxStep > 1);
		UpdateCounter();
	}
	
	private void UpdateCounter()
	{
		counter.text = tutCurStep + "/" + tutMaxStep;
	}
	
	private void SucceedStep()
	{
		// Actions done while the panel is hidden do not count.
		if(!tutorialVisible) return;
		
		tutCurStep++;
		UpdateCounter();
		
		// On the last step the state is cleared and the step count reset before OnSucceed runs the
		// end handler.
		if(tutCurStep == tutMaxStep)
		{
			if(OnSucceed != null)
			{
				previousTutorial = currentTutorial;
				currentTutorial = TutorialType.NONE;
				tutCurStep = 0;
				OnSucceed();
			}
		}
	}
	#endregion

	#region Skill Messages

	public void TutorialEmblem(Skill skill, string tutType = "Emblem")
	{
		// Ignored while any tutorial is running, queued ones included.
		if (currentTutorial != TutorialType.NONE)
			return;

		currentTutorial = TutorialType.Emblem;
		tutorialSkill = skill;
		Game.IngameGui.spellDisplay.OnActivate += TutorialEmblemEnd;
		Main.XPath.Reset();
		string action = Main.XPath.GetLang("tutorials/" + tutType + "/action");

		// Touch controls show the skill's own icon; other controls show the skill key combination.
		if(Options.HasTouchControls)
		{
			ShowMessage(skill.Name, action, skill.Id);
		}
		else
		{
			ShowMessage(skill.Name, action, Props.COMBO_SKILL);
		}
	}

	private void TutorialEmblemEnd()
	{
		// Ends when the spell display fires OnActivate; the stored skill is executed then, and the
		// handler unsubscribes so it fires once.
		if (currentTutorial == TutorialType.Emblem) 
		{
			currentTutorial = TutorialType.NONE;
		}

		if(tutorialSkill != null)
		{
			tutorialSkill.Execute();
		}
		else
		{
			Debug.Log("ERROR HERE Please check that Bug!");
		}

		tutorialSkill = null;
		Game.IngameGui.spellDisplay.OnActivate -= TutorialEmblemEnd;

		if(tutorialVisible)
			FadeOut();
	}

	public void TutorialEmblemStrike(Skill skill)
	{
		// Like TutorialEmblem, but waits for a strike from attackingObject and uses the heavy
		// attack wording.
		if (currentTutorial != TutorialType.NONE)
			return;

		currentTutorial = TutorialType.Emblem;
		tutorialSkill = skill;
		tutMaxStep = 1;
		attackingObject.OnStrike += TutorialEmblemStrikeEnd;
		Main.XPath.Reset();
		string action = Main.XPath.GetLang("tutorials/HeavyAttack/action");

		// On touch controls the icon name is the skill category plus "_strike".
		string[] button = new string[]{skill.Category+"_strike"};

		if(!Options.HasTouchControls)
		{
			button = Props.COMBO_HEAVYATTACK;
		}

		ShowMessage(skill.Name, action, button);
	}

	private void TutorialEmblemStrikeEnd()
	{
		if (currentTutorial == TutorialType.Emblem)
			currentTutorial = TutorialType.NONE;

		if(tutorialSkill != null)
		{
			tutorialSkill.Execute();
		}
		else
		{
			Debug.Log("ERROR HERE Please check that Bug!");
		}

		tutorialSkill = null;
		attackingObject.OnStrike -= TutorialEmblemStrikeEnd;
		FadeOut();
	}

	public void StopEmblemTutorials()
	{
		// Cancels either emblem tutorial without executing its skill, removing both possible
		// handlers.
		if(currentTutorial == TutorialType.Emblem)
		{
			currentTutorial = TutorialType.NONE;
			Game.IngameGui.spellDisplay.OnActivate -= TutorialEmblemEnd;
			attackingObject.OnStrike -= TutorialEmblemStrikeEnd;
			FadeOut();
		}
	}
	#endregion

	/// <summary>
	/// Queue element whose coroutine calls the start delegate, then polls each end of frame until
	/// End is called.
	/// </summary>
	private class Tutorial : QueueElement
	{
		public TutorialController.TutorialType type;
		public TutorialController.TutorialEvent tutorialStart;
		bool isActive;
		
		public Tutorial (TutorialController.TutorialType type, TutorialController.TutorialEvent tutorialStart)
		{
			this.type = type;
			this.tutorialStart = tutorialStart;
		}

		public void End()
		{
			isActive = false;
		}
		
		public IEnumerator Start ()
		{
			isActive = true;
			tutorialStart();
			while (isActive)
			{
				yield return new WaitForEndOfFrame();
			}
		}
	}

}
