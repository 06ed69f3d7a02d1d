/*
 * Base behaviour for pickups. On Start it plays a drop sound, resolves localized popup text for
 * the chosen notification type, finds a SpritePicker and then calls the Init hook that subclasses
 * override. A collector calls Pickup, which spawns effects, raises OnPickUp, plays the pickup
 * sound unless the item is meant for storage, destroys the parent object when removeOnPickup is
 * set and hands over any held items. activateEffect then shows the notification, and Store plays
 * the sound for the storage path instead.
 */
using UnityEngine;

public class Collectable : MonoBehaviour, IInventoryOwner {
	public delegate void PickupEvent(Collectable collectable);

	public enum NotificationType {
		None, Popup, Notification
	}

	public PickupEvent OnPickUp;
	public bool storeInInventory;
	public bool removeOnPickup = true;
	public SpritePicker picker;	// For converting the loot into an icon and model for the inventory.
	public string xmlPopupName = string.Empty;
	public NotificationType notificationType;
	public GameObject pickupFX;

	private string xmlPopupText = string.Empty;
	private AudioHandler audioHandler;
	private Inventory inventory = new Inventory();

	private void Start() {

		audioHandler = GetComponent<AudioHandler>();
		if (audioHandler != null) {
			audioHandler.Play(SoundType.ItemDrop);
		}

		if (notificationType != NotificationType.None) {
			// Without a popup name, xmlPopupText stays empty, and showNotification then does
			// nothing.
			if (xmlPopupName != string.Empty) {
				// The XPath cursor is shared, so it is reset before navigating to the section that
				// matches the type.
				Main.XPath.Reset();
				switch (notificationType) {
				case NotificationType.Popup:
					Main.XPath.GoToNext( new string[]{"ingameGui", "popups"});
					break;
				case NotificationType.Notification:
					Main.XPath.GoToNext( new string[]{"ingameGui", "notifications"});
					break;
				}
				xmlPopupText = Main.XPath.GetLang( xmlPopupName );
			}
		}

		if (picker == null)
			picker = GetComponent<SpritePicker> ();
		// Init runs last, so overrides can rely on picker and xmlPopupText already being set.
		Init ();
	}

	protected virtual void Init() {

	}

	public virtual bool ShouldBePickedUp(CollectingObject collectingObject) {
		return true;
	}

	public virtual void Pickup(CollectingObject collectingObject) {
		if (pickupFX != null) {
			Game.AssetLibrary.GetPrefabFromPool (pickupFX, transform.position);
		}

		if (OnPickUp != null) {
			OnPickUp (this);
		}

		// Only play item clip when being picked up, not stored.
		if (audioHandler != null) {
			if (!storeInInventory) {
				audioHandler.Play(SoundType.Pickup);
			}
		}

		// It is the parent object that goes, so the collectable is expected to sit under a
		// container. Unity defers destruction to the end of the frame, so the inventory hand-off
		// below still runs.
		if (removeOnPickup) 
			Destroy (transform.parent.gameObject);

		// Items move only when present, and Collect empties this inventory afterwards.
		if (inventory.HasItems) {
			collectingObject.Collect(inventory);
		}
	}

	public virtual bool Discover() {
		return false;
	}
	
	public virtual void ShowDiscoverNotification() {
		Game.IngameGui.notificationManager.ShowMessage("You discovered something undefined!");
	}

	public virtual void ShowTutorial(){}

	public virtual void activateEffect(CollectingObject trigger)
	{
		showNotification (trigger);
	}

	public void Store() {
		if (audioHandler != null) {
			if (storeInInventory) {
				audioHandler.Play(SoundType.Pickup);
			}
		}
	}

	void showNotification(CollectingObject trigger)
	{
		if (xmlPopupText != string.Empty) {
			switch( notificationType ) {
			case NotificationType.Popup:
				break;
			case NotificationType.Notification:
				Game.IngameGui.notificationManager.ShowMessage(xmlPopupText);
				break;
			}
		}
	}

	public Vector3 WorldPosition { get{return transform.position;} }
	public Inventory Inventory {
		get {
			// The owner is assigned lazily on first access.
			if (inventory.Owner == null)
				inventory.Owner = this;
			return inventory;
		}
	}
}
