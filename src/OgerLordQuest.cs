/*
 * Runs the act III boss area. Pairs of HitButtons form ButtonGroups that open the inner gates one
 * after another. Trigger zones let a caged dwarf throw the player a damage potion, and the dwarf
 * is freed when the player reaches the cage zone carrying the cage key. The groups sit on a stack
 * and only the top one is updated, so they are solved in order. Each completed group opens its
 * gate, is popped, and is reset unless it was the last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OgerLordQuest : MonoBehaviour {

	private enum ElderDwarfState {
		IsCaged,
		HasGivenPotion,
		IsFree
	}

	private Stack<ButtonGroup> buttonGroups = new Stack<ButtonGroup>();
	private List<Gate> gates;
	private Gate frontGate;
	private float gatesOpen = 0;
	public RunicRampage.Key cageKey;
	public TriggerZone triggerZone;
	public TriggerZone triggerZonePotion;
	public GameObject DamagePotion;

	private bool noGateOpened = true;
	private ElderDwarfState elderDwarfState = ElderDwarfState.IsCaged;

	private string firstGateHasOpenedText;
	private string anotherGateHasOpenedText;
	private string lastGateHasOpenedText;

	private string takeThisPotionText;

	/// <summary>
	/// Replaces any Key assigned in the inspector with a new one before Start runs.
	/// </summary>
	void Awake() {
		cageKey = new RunicRampage.Key();	
	}
	
	// Use this for initialization
	void Start () {
		InitTriggerZones();
		InitGatesAndButtons();
		InitDescription();
	}
	
	// Update is called once per frame
	void Update () {

		// Only the top group is updated, so later groups stay idle until the ones before them are
		// popped.
		if (buttonGroups.Count > 0) {
			buttonGroups.Peek().UpdateUnit();
		}
	}

	public float QuestProgress {
		get {
			// Example: two opened gates give 2 / 3, about 0.67.
			return gatesOpen / 3f;
		}
	}

	void InitDescription() {
		Main.XPath.Reset();
		Main.XPath.GoToNext("ingameGui", "notifications", "bossfightActIII");

		firstGateHasOpenedText = Main.XPath.GetLang("aGateHasOpened");
		anotherGateHasOpenedText = Main.XPath.GetLang("anotherGateHasOpened");
		lastGateHasOpenedText = Main.XPath.GetLang("lastGateHasOpened");
		takeThisPotionText = Main.XPath.GetLang("takeThisPotion");
	}
	
	void InitTriggerZones() {
		if (triggerZone != null) {
			triggerZone.trigger = TriggerEnding;
		}
		if (triggerZonePotion != null) {
			triggerZonePotion.trigger = GivePotion;
		}
	}
	
	bool BossIsAlive() {
		return Game.UnitManager.Boss != null && Game.UnitManager.Boss.IsAlive;
	}
	
	/// <summary>
	/// Frees the dwarf at most once, from either the caged or the potion-given state, and only
	/// while the player carries the cage key. Entering without the key changes nothing.
	/// </summary>
	void TriggerEnding(TriggerZone zone, Player player) {
		if (elderDwarfState == ElderDwarfState.HasGivenPotion || elderDwarfState == ElderDwarfState.IsCaged) {
			if (cageKey.IsCarriedByPlayer) {
				elderDwarfState = ElderDwarfState.IsFree;
				Game.GameplayCam.PlayCutscene(FindObjectOfType<CutsceneActIII_Outro>());
			}
		}
	}

	/// <summary>
	/// The potion is given only once, while the dwarf is still caged.
	/// </summary>
	void GivePotion (TriggerZone zone, Player player) {
		if (elderDwarfState == ElderDwarfState.IsCaged) {
			elderDwarfState = ElderDwarfState.HasGivenPotion;
			Game.IngameGui.notificationManager.ShowMessage(takeThisPotionText, string.Empty);
			ThrowObjectTowardsPlayer(DamagePotion);
			GetComponent<AudioHandler>().Play(SoundType.ItemDrop, true);
		}
	}

	void ThrowObjectTowardsPlayer(GameObject prefab) {
		// The potion spawns at the ending trigger zone, not the potion zone, so triggerZone must
		// be set. The prefab needs a DroppingObject child, whose throw duration is matched to the
		// 0.3 s throw time.
		GameObject potion = (GameObject)GameObject.Instantiate(prefab, triggerZone.transform.position, Quaternion.identity);
		ThrowTowardsPlayer putTowardsPlayer = potion.AddComponent<ThrowTowardsPlayer>();
		DroppingObject droppingPotion = potion.GetComponentInChildren<DroppingObject>();
		
		putTowardsPlayer.minDist = 2f;
		
		putTowardsPlayer.throwTime = droppingPotion.throwDuration = 0.3f;
	}

	public void PlayCageUnlockSound () {
		GetComponent<AudioHandler>().Play(SoundType.Custom, true);
	}

	public void CloseFirstGate () {
		frontGate.closeGate(true);
		frontGate.autoOpen = false;
	}

	void InitGatesAndButtons() {
		// Gates are taken in reverse of FindObjectsOfType order. Index 0 becomes the front gate
		// and keeps auto-opening; every other gate waits for its button group.
		gates = new List<Gate>(FindObjectsOfType<Gate>());
		gates.Reverse();

		for (int i=0; i<gates.Count; i++) {
			Gate gate = gates[i];
			if (i == 0) {
				gate.name = "Front Gate";
				frontGate = gate;
			} else {
				gate.name = "Gate " + i;
				gate.autoOpen = false;
			}
		}

		// Buttons zu den Gates hinzufügen.
		List<ButtonGroup> tempButtonGroups = new List<ButtonGroup>();
		List<Button> buttons = new List<Button>();
		List<HitButton> hitButtons = new List<HitButton>(FindObjectsOfType<HitButton>());
		hitButtons.Reverse();
		// Buttons are taken in consecutive pairs, with pair i driving gates[i + 1]. With an odd
		// count the last button is left out; for example, five buttons give two groups. There must
		// be more gates than pairs.
		for (int i = 0; i < hitButtons.Count/2; i++) {
			HitButton buttonOneInGroup = hitButtons[i * 2];
			HitButton buttonTwoInGroup = hitButtons[i * 2 + 1];
			buttonOneInGroup.name = "Button Group " + (i+1);
			buttonTwoInGroup.name = "Button Group " + (i+1);
			buttons.Add(buttonOneInGroup);
			buttons.Add(buttonTwoInGroup);
			ButtonGroup group = new ButtonGroup(gates[i+1], buttons);
			group.allButtonsPressed += Group_allButtonsPressed;
			tempButtonGroups.Add(group);
		}
		// buttonGroups in der richtigen Reihenfolge im Stack ablegen!
		tempButtonGroups.Reverse();
		for (int i = 0; i < tempButtonGroups.Count; i++) {
			buttonGroups.Push(tempButtonGroups[i]);
		}
	}

	/// <summary>
	/// Assumes the signalling group is the one on top, since Pop removes the top either way.
	/// Unsubscribing keeps a repeated signal from the same group from counting twice.
	/// </summary>
	void Group_allButtonsPressed(ButtonGroup group) {
		gatesOpen++;
		group.allButtonsPressed -= Group_allButtonsPressed;
		OpenGate(group.gate);

		buttonGroups.Pop();
		if (buttonGroups.Count == 0) {
			// Letzte Gruppe wurde getriggert!
			LastGateHasOpened();
		} else {
			// The first opened gate gets its own message and later gates get a generic one. The
			// last gate gets its final message instead of either.
			if (noGateOpened) {
				Game.IngameGui.notificationManager.ShowMessage(firstGateHasOpenedText, string.Empty);
				noGateOpened = false;
			} else {
				Game.IngameGui.notificationManager.ShowMessage(anotherGateHasOpenedText, string.Empty);
			}
			group.Reset();
		}
	}

	void LastGateHasOpened () {
		Game.IngameGui.notificationManager.ShowMessage(lastGateHasOpenedText, string.Empty);
	}

	void OpenGate(Gate gate) {
		gate.openGate(true);
	}
}
