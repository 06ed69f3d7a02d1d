/*
 * Holds the player's picked-up emblem collectables in a front-first list and drives the HUD slot
 * that shows, activates and expires them. AwakeUnit wires the slot button and the controller's
 * third action, then draws the initial state. Clicking the slot either activates the front emblem
 * and starts cooldown tracking in Update, or, for an already active emblem with a learned
 * ultimate, fires the ultimate and drops it. RemoveFromSlot and AddToSlot change the list, and
 * every change ends in UpdateElement, which redraws the slot and stack and restarts the tutorial
 * chain when none is running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EmblemManager : MonoBehaviour
{
   
	/// <summary>
	/// Horizontal spacing of stack icons; both the stack's offset and the holder's width grow by
	/// this for each emblem beyond the first.
	/// </summary>
	private const float stackItemWidth = 39;
	
	public delegate void EmblemManagerEvent();
	
	public EmblemManagerEvent OnActivate;
	public EmblemManagerEvent OnUltimate;
	
	public ButtonHandler slotButton;
	public ButtonHandler toggleButton;
	
	public UISprite slotSprite;
	public UISprite slotButtonBG;
	public UIFilledSprite cooldownSprite;
	
	public UISlicedSprite stackHolder;
	public UISprite[] stackItemSprites;
	
	public GameObject stackDeco;

	private ButtonTweener tweener;

	private Transform stackTrans;	
	private Vector3 stackInitScale;
	private bool updateCooldown = false;
	/// <summary>
	/// Cached buff of the front emblem used by Update and the tutorial chain; cleared in
	/// RemoveFromSlot so the next front emblem is picked up lazily.
	/// </summary>
	private CollectableBuff curEmblem = null;
	private List<Collectable> storedCollectables = new List<Collectable>();
	/// <summary>
	/// With a value of 1, AwakeUnit's check i &lt; 0 is never true, so every stack sprite is
	/// deactivated there, and UpdateElement's stack loop body never runs.
	/// </summary>
	private int maxCollectables = 1;
	/// <summary>
	/// True while a tutorial from UpdateTutorial is running, so UpdateElement does not start
	/// another; reset when the emblem leaves the slot.
	/// </summary>
	private bool tutorialStarted = false;

	/// <summary>
	/// Needs stackItemSprites to hold at least one sprite, since their shared parent becomes the
	/// stack transform.
	/// </summary>
	public void AwakeUnit(){		
		slotButton.OnClickEvent = ClickedSlot;
		
		Game.ControllManager.OnAction3Pressed = TappedSlot;
		
		tweener = GetComponent<ButtonTweener>();

		stackTrans = stackItemSprites[0].transform.parent;
		stackInitScale = stackHolder.transform.localScale;
		// The holder's base width is taken as the negated x position, which UpdateElement then
		// widens per extra emblem.
		stackInitScale.x = stackHolder.transform.localPosition.x *-1;
		
		for(int i=0; i<stackItemSprites.Length;i++){
			if(i < maxCollectables - 1){
				stackItemSprites[i].transform.localPosition = new Vector3((i * stackItemWidth), 0 , 0) ;
				stackItemSprites[i].enabled = false;
			}else NGUITools.SetActive(stackItemSprites[i].gameObject, false);
		
		}
		
		UpdateElement();
	}
	
	
	/// <summary>
	/// While an activated emblem is tracked, drains the cooldown fill each frame; an empty list
	/// switches tracking off.
	/// </summary>
	void Update(){
		if(updateCooldown && storedCollectables.Count > 0){
			if(curEmblem == null) curEmblem = storedCollectables[0].GetComponent<CollectableBuff>();
			
			// Remaining share of the emblem's life: with MaxLifeTime 10 and CurLifeTime 7 the fill
			// is 1 - 0.7 = 0.3.
			float cd =   1 - (curEmblem.CurLifeTime / curEmblem.MaxLifeTime) ;
			cooldownSprite.fillAmount = cd;
			
			// At CurLifeTime 9.95 of 10 the fill is 0.005, so the emblem is dropped just before
			// the fill reaches zero.
			if(cd < 0.01f) RemoveFromSlot();
		}else updateCooldown = false;
	}

	
	private void TappedSlot(bool pressed = true){
		if (pressed) {
			ClickedSlot();
		}
	}
	
	/// <summary>
	/// Does nothing with an empty slot or during a cutscene.
	/// </summary>
	private void ClickedSlot(){
		
		bool usable = true;
		
		if(storedCollectables.Count > 0 && !Game.GameplayCam.IsInCutScene && usable){
			CollectableBuff emblem = storedCollectables[0].GetComponent<CollectableBuff>();
			// An active emblem only responds when its ultimate is learned; the ultimate consumes
			// the emblem.
			if(emblem.IsActive){
				if(emblem.LearnedUlti){
					if(OnActivate != null) OnActivate();
					Game.UnitManager.Player.GetComponent<PlayerEmblemEffects>().ProcessUltimate();
					RemoveFromSlot();
				}
				
			}else{
				if(OnActivate != null) OnActivate();
				
				// Operating buffs are cleared before activation so the new emblem's effect does
				// not run alongside older ones.
				Game.UnitManager.Player.GetComponent<BuffableObject>().RemoveAllOperatingBuffs();
				emblem.activateEffect(Game.UnitManager.Player.GetComponent<CollectingObject>());
				Game.UnitManager.Player.GetComponent<PlayerEmblemEffects>().ShowSpellFX();
				Game.IngameGui.ActivateEmblem(emblem.Effect);
				// Starts the cooldown drain in Update, which removes the emblem when its life runs
				// out.
				updateCooldown = true;
			}
			
			UpdateElement();
		}
	
	}
	
	/// <summary>
	/// With more than one emblem stored, an active front emblem is dropped; otherwise the front
	/// emblem is rotated to the back so the next one takes the slot.
	/// </summary>
	private void ClickedToggle(){
		
		if(storedCollectables.Count > 1){
			Collectable col = storedCollectables[0];
			CollectableBuff emblem = col.GetComponent<CollectableBuff>();
		
			if(emblem.IsActive){
				RemoveFromSlot();
			}else{
						
				Game.IngameGui.tutorialController.StopEmblemTutorials();
				storedCollectables.RemoveAt(0);
				storedCollectables.Add(col);
				UpdateElement();
			}
			
			SoundManager.Instance.PlayClip( SoundEffectClip.EMBLEM_TOGGLE, 0.8f );
		}
	}
	
	private void togglePressedHandler( bool pressed ){
		if (!Game.GameplayCam.IsInCutScene && pressed) {
			ClickedToggle();
		}
	}
	
	
	public void Hide(){
		tweener.Hide();
	}
	
	public void Show(){
		if (storedCollectables.Count > 0) {
			tweener.Show();
		}
	}
	
	/// <summary>
	/// Requires at least one stored emblem, since it reads index 0. Besides dropping the front
	/// emblem, it resets cooldown and tutorial state so the next emblem starts fresh.
	/// </summary>
	private void RemoveFromSlot(){
		UnitManager unitManager = Game.UnitManager;

		unitManager.Player.GetComponent<BuffableObject>().RemoveAllOperatingBuffs();
		
		storedCollectables[0].GetComponent<AudioHandler>().Stop();
		// Hands the collectable to the player's CollectingObject through Pickup before it leaves
		// the list.
		storedCollectables[0].Pickup(unitManager.Player.GetComponent<CollectingObject>());
		storedCollectables.RemoveAt(0);
		updateCooldown = false;
		curEmblem = null;
		cooldownSprite.enabled = false;
		if (storedCollectables.Count == 0) {
			Hide();
		}
		Game.IngameGui.tutorialController.StopEmblemTutorials();
		// Unsubscribing here keeps a finished tutorial from calling back into UpdateTutorial after
		// its emblem is gone.
		Game.IngameGui.tutorialController.OnComplete -= UpdateTutorial;
		tutorialStarted = false;
		Game.IngameGui.DeactivateEmblem();
		UpdateElement();
	}
	
	/// <summary>
	/// Any emblem already held is removed first, so the new one always ends up alone at the front;
	/// always returns true.
	/// </summary>
	public bool AddToSlot(Collectable collectable){
		// RemoveFromSlot calls UpdateElement while the list is briefly empty, so the slot is
		// redrawn once more after the new emblem is added.
		if(storedCollectables.Count > 0) RemoveFromSlot();
		
		storedCollectables.Add(collectable);
		
		if(storedCollectables.Count == 1){
			tweener.Show();
			UpdateElement();
		}else{
			RemoveFromSlot();
		}
		
		return true;
	}
	
	/// <summary>
	/// Steps through the tutorials for the cached emblem: its effect first, then its strike, then
	/// its ultimate, each once the previous one is marked executed. Requires curEmblem to be set.
	/// </summary>
	private void UpdateTutorial(){
		// Unsubscribes itself first so the handler is never registered twice when a step
		// re-subscribes below.
		Game.IngameGui.tutorialController.OnComplete -= UpdateTutorial;
		
		if(!curEmblem.Effect.Executed){
			Game.IngameGui.tutorialController.TutorialEmblem(curEmblem.Effect, "Emblem");
			Game.IngameGui.tutorialController.OnComplete += UpdateTutorial;
			tutorialStarted = true;
		}else if(curEmblem.IsActive && curEmblem.Strike.Learned && !curEmblem.Strike.Executed){
			Game.IngameGui.tutorialController.TutorialEmblemStrike(curEmblem.Strike);
			Game.IngameGui.tutorialController.OnComplete += UpdateTutorial;
			tutorialStarted = true;
		}else if(curEmblem.IsActive && curEmblem.Ultimate.Learned && !curEmblem.Ultimate.Executed){
			Game.IngameGui.tutorialController.TutorialEmblem(curEmblem.Ultimate, "EmblemUltimate");
			tutorialStarted = true;
		}
	}
	
	/// <summary>
	/// Redraws the slot from the front emblem and sizes the stack from the list count; an empty
	/// list hides the slot icon.
	/// </summary>
	private void UpdateElement(){
		if(storedCollectables.Count > 0){
			CollectableBuff emblem = storedCollectables[0].GetComponent<CollectableBuff>();
			
			if(curEmblem == null) curEmblem = emblem;
			if(!tutorialStarted) UpdateTutorial();
			
			slotSprite.spriteName = emblem.Effect.HUDIcon;
			
			// An active emblem shows the cooldown and keeps the button usable only when its
			// ultimate can be fired, swapping in the ultimate's icon.
			if(emblem.IsActive){
				slotButtonBG.spriteName = "emblemButtonActive";
				cooldownSprite.enabled = true;
				slotSprite.color = Color.white;
				if(emblem.LearnedUlti){
					slotButton.SetEnable(true);
					slotSprite.spriteName = emblem.Ultimate.HUDIcon;
				}else slotButton.SetEnable(false);
		
			}else{
				slotButton.SetEnable(true);	
				slotButtonBG.spriteName = "emblemButton";
				// Inactive emblems are tinted light grey to mark them as ready rather than
				// running.
				slotSprite.color = new Color(0.8f,0.8f,0.8f);
				cooldownSprite.enabled = false;
			}
			slotSprite.enabled = true;
		}else slotSprite.enabled = false;
		

		if(storedCollectables.Count > 1){
			NGUITools.SetActive(stackDeco, true);
			NGUITools.SetActive(stackTrans.gameObject, true);
		}else{
			NGUITools.SetActive(stackDeco, false);
			NGUITools.SetActive(stackTrans.gameObject, false);
		}
		
		// With 3 emblems the holder is widened by 2 * 39 = 78 and the stack shifted left by 78;
		// the Max keeps an empty list from shrinking it.
		stackHolder.transform.localScale = new Vector3(stackInitScale.x + Mathf.Max((storedCollectables.Count-1) * stackItemWidth, 0), stackInitScale.y, 1);
		stackTrans.localPosition = new Vector3((storedCollectables.Count-1) * stackItemWidth *-1, 0, 0);

		for(int i=1; i < maxCollectables; i++){
			if(i < storedCollectables.Count){			
				// Sprites are filled in reverse: with 3 emblems, stored item 1 goes to sprite 1
				// and item 2 to sprite 0.
				stackItemSprites[storedCollectables.Count - i - 1].spriteName = storedCollectables[i].picker.spriteName+"Stack";	
				stackItemSprites[storedCollectables.Count - i - 1].enabled = true;	
			}else stackItemSprites[i - 1].enabled = false;
		}
		
	}


	
}
