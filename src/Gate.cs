/*
 * Makes a quest-linked gate that works as an attackable unit while closed and stops being one
 * while open. Update calls the overridable updateGate every frame. This handles the delayed
 * removal of the collider, the help text and the hit animation. Update then opens the gate when
 * its quest finishes, auto-opens it when the player comes near and closes it once when the player
 * enters the section. openGate and closeGate flip gateIsOpen and add or remove the gate's
 * attackable and standing object on the UnitManager.
 */
using RunicRampage.Sound;
using UnityEngine;

public class Gate : QuestItem
{
	/// <summary>
	/// This radius triggers the quest help text and also serves as the default auto-open distance.
	/// </summary>
	private const float minDistanceForNotification = 4f;

	private MonoHolder monoHolder;
	public bool isOpen;
	public float colliderRemoveDelay = 0.8f;
	public bool autoOpen = true;
	public bool autoClose = true;
	public bool staysClosed = true;
	public SoundEffectClip openSound;
	public SoundEffectClip closeSound;
	private bool playerInside;
	protected Transform playerTransform;
	protected float playerDistance = minDistanceForNotification;
	protected bool gateIsOpen;
	private float curGateDelay;
	/// <summary>
	/// hasOpened and hasClosed are one-shot flags that are never reset, so the quest-finish opening
	/// and the staysClosed closing each happen only once.
	/// </summary>
	private bool hasOpened;
	private bool hasClosed;


	void Awake()
	{
		monoHolder = GetComponent<MonoHolder>();
		monoHolder.animatedObject.AwakeUnit();
		monoHolder.standingObject.AwakeUnit();
	}

	void Start() {
		startGate();
	}

	protected virtual void startGate()
	{
		monoHolder.animatedObject.StartUnit();
		monoHolder.standingObject.StartUnit();
		playerTransform = Game.UnitManager.Player.transform;
		// A gate marked isOpen opens silently at start.
		if(isOpen) openGate(false);
	}

	void Update()
	{
		updateGate();

		// An unfinished quest blocks auto-opening and auto-closing, though updateGate has already
		// run this frame.
		if (Quest != null && !Quest.IsFinished) return;

		//open gate after the quest has been finished
		if (Quest != null && Quest.IsFinished && !hasOpened)
		{
			openGate();
			return;
		}


		// After a staysClosed gate has closed once, auto-open is skipped for good.
		if (!hasClosed || !staysClosed)
		{
			if (autoOpen && !gateIsOpen && Vector3.Distance(transform.position, playerTransform.position) < playerDistance)
			{
				openGate();
				return;
			}
		}



		if (gateIsOpen && !hasClosed && staysClosed && Section.IsInsideSection(playerTransform.position))
		{
			closeGate();
			hasClosed = true;
		}
	}

	protected virtual void updateGate() {
		//Remove collider when gateIsOpen
		if(gateIsOpen && curGateDelay > 0) {
			curGateDelay -= Time.deltaTime;
			// The collider stays active for colliderRemoveDelay seconds after opening; at 0.8
			// seconds and 60 frames per second that is about 49 frames.
			if (curGateDelay < 0) {
				GetComponent<Collider>().enabled = false;
			}
		}

		if (gateIsOpen) return;

		//Show Text when player is near
		if (Quest != null && !Quest.IsFinished) {
			float distance = Vector3.Distance(playerTransform.position, transform.position);
			bool inside = distance < minDistanceForNotification;
			// The help appears only on the transition into range, once per approach, not every
			// frame.
			if(playerInside != inside) {
				playerInside = inside;
				if(playerInside && Quest != null) {
					Quest.ShowHelp();
				}
			}
		}

		//Hit Effect
		if(monoHolder.attackable.HitImpulse) {
			// Stopping first restarts the hit animation on each new impulse.
			monoHolder.animatedObject.Stop("hit");
			monoHolder.animatedObject.Play("hit");
		}
	}

	void OnDestroy()
	{
		monoHolder.standingObject.DestroyUnit();
	}

	public override void SucceedQuest()
	{
		base.SucceedQuest();
		openGate();
	}

	public void openGate(bool withSound = true)
	{
		// The guard makes repeat calls harmless, so a gate already open does not replay the
		// animation or sound.
		if (gateIsOpen) return;

		monoHolder.animatedObject.Play("open");

		if (withSound)
		{
			if (monoHolder.audioHandler != null)
				monoHolder.audioHandler.Play(SoundType.Open, true);
			else
				SoundManager.Instance.PlayClip(openSound, monoHolder.trans.position);
		}

		// The gate is removed from the attackables and units, so the open gate is no longer a
		// target or a unit.
		Game.UnitManager.removeFromAttackables(monoHolder.attackable);
		Game.UnitManager.RemoveFromUnits(monoHolder.standingObject);
		monoHolder.attackable.enabled = false;
		curGateDelay = colliderRemoveDelay;
		gateIsOpen = true;
		hasOpened = true;
	}

	public void closeGate(bool withSound = true)
	{
		if (!gateIsOpen) return;

		monoHolder.animatedObject.Play("close");

		if (withSound)
		{
			if (monoHolder.audioHandler != null)
				monoHolder.audioHandler.Play(SoundType.Close, true);
			else
				SoundManager.Instance.PlayClip(closeSound, monoHolder.trans.position);
		}

		Game.UnitManager.addToAttackables(monoHolder.attackable);
		Game.UnitManager.AddToUnits(monoHolder.standingObject);
		monoHolder.attackable.enabled = true;
		// The collider comes back at once on closing, unlike the delayed removal on opening.
		GetComponent<Collider>().enabled = true;
		gateIsOpen = false;
	}
}
