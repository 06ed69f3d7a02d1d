/*
 * Drives one reward slot on a chest-picking screen. One of the Init methods fills the slot's
 * labels and icon for a rune fragment, set item, skill points, gold, key or trash, and can hide
 * that reward behind a locked disguise; UpdateAll then shows the widgets that type needs. A click
 * in ClickedItem grants the reward through the shared Main.PlayerStats and related managers,
 * raises OnPick and animates the slot away, and OnRemoved fires when that tween finishes. A locked
 * slot instead spends a key and reinitialises itself as the hidden reward, which a second click
 * collects.
 */
using UnityEngine;

public class ChestPickItem : MonoBehaviour
{
	public delegate void ChestPickEvent(ChestPickItem item);
	/// <summary>
	/// OnPick fires after a non-locked pick has been granted. OnRemoved fires after the removal
	/// tween ends, OnPickLocked when a locked slot is clicked with no keys, and OnPickSecret after
	/// a key opened a locked slot.
	/// </summary>
	public ChestPickEvent OnPick;
	public ChestPickEvent OnRemoved;
	public ChestPickEvent OnPickLocked;
	public ChestPickEvent OnPickSecret;
	public UILabel nameLabel;
	public UILabel skillpointsLabel;
	public GameObject skillpointsSprite;
	public UILabel forgepointsLabel;
	public GameObject forgepointsSprite;
	public UILabel goldLabel;
	public UISprite goldSprite;
	public UISprite keySprite;
	public UILabel descriptionLabel;
	public UISprite icon;
	public UISprite iconFrame;
	public UISprite iconShadow;
	public ButtonHandler button;
	public GameObject iconContainer;
	public GameObject skillpointsContainer;
	public GameObject forgepointsContainer;
	public GameObject goldContainer;
	public GameObject keyContainer;
	/// <summary>
	/// UpdateAll and Enable write index 3, so at least four backgrounds must be assigned; that
	/// entry is drawn white while the others are grey.
	/// </summary>
	public UISprite[] buttonBackgrounds;
	public enum PickType
	{
		Undefined,
		RuneFragment,
		SetItem,
		Skillpoints,
		Gold,
		PreciousItem,
		Locked,
		Key,
		Trash
	}

	/// <summary>
	/// Set by the Init methods; Locked means the real type is parked in lockedPickType until a key
	/// is spent.
	/// </summary>
	public PickType pickType;
	private SetCollectionItem setItem;
	private int skillpoints;
	private int forgepoints;
	private int gold;
	private bool isLocked;
	/// <summary>
	/// lockedPickType and lockedIcon are filled by InitLocked, and lockedGold and lockedTrash by
	/// InitGold and InitTrash, so ClickedItem can rebuild the hidden reward after a key opens it.
	/// </summary>
	private PickType lockedPickType;
	private string lockedIcon;
	private ChestPick.Gold lockedGold;
	private ChestPick.Trash lockedTrash;
	/// <summary>
	/// Set once by RemoveItem; after that UpdateAll, Disable and RemoveItem leave the slot
	/// untouched.
	/// </summary>
	private bool isPicked = false;
	/// <summary>
	/// Each Init sets this colour; UpdateAll and Enable restore the name (and in Enable the gold
	/// and skill point labels) to it.
	/// </summary>
	private Color nameColor;

	void Start()
	{
		button.OnClickEvent = ClickedItem;
	}

	public void ClickedItem()
	{
		// Captured before the switch because the Locked branch reinitialises the slot and changes
		// pickType, while the final OnPick check must still see the type as it was clicked.
		bool locked = pickType == PickType.Locked;

		// With no keys nothing is spent, granted or disabled; only OnPickLocked fires.
		if (locked && Main.PlayerStats.Keys == 0)
		{
			if (OnPickLocked != null)
				OnPickLocked(this);
			return;
		}

		// Disable(false) only switches the button off, without dimming, so the slot cannot be
		// granted twice while it animates away. Locked slots keep their button so the revealed
		// reward can be clicked next.
		if (!locked)
			Disable(false);

		switch (pickType)
		{
			case PickType.RuneFragment:
				Main.PlayerStats.RuneFragments++;

				// The first fragment gets its own notice; later ones report either a newly
				// reachable level or how many fragments the next threshold still needs.
				if (Main.PlayerStats.RuneFragments == 1)
				{
					NotificationManager.Instance.ShowMessage(Main.XPath.GetLangRoot("notifications/runeFound") + "\n" + "[00CCFF]" + Main.XPath.GetLangRoot("notifications/rune"));
				}
				else
				{
					// Scans the thresholds in order and stops at the first hit. Example with
					// thresholds {0, 3, 6}, 2 fragments and UnlockedLevel 1: index 0 passes
					// neither test (0 fails the > 0 check), and at index 1 the value 3 exceeds 2,
					// so the notice says 1 more is needed. With 3 fragments, index 1 equals the
					// count and UnlockedLevel, so that level is announced. If nothing matches, no
					// notice appears.
					for (int i = 0; i < Props.LEVELRUNES_NEEDED.Length; i++)
					{
						if (Props.LEVELRUNES_NEEDED[i] == Main.PlayerStats.RuneFragments && i == Main.PlayerStats.UnlockedLevel)
						{
							NotificationManager.Instance.ShowMessage(Main.XPath.GetLangRoot("notifications/questUnlocked") + "\n[00CCFF]" + Props.LEVEL_GetLevelName(i));
							break;
						}
						else if (Props.LEVELRUNES_NEEDED[i] > 0 && Main.PlayerStats.RuneFragments < Props.LEVELRUNES_NEEDED[i])
						{
							string label = Main.XPath.GetLangRoot("menu/levelmenu/RuneLocked", Props.LEVELRUNES_NEEDED[i] - Main.PlayerStats.RuneFragments);
							NotificationManager.Instance.ShowMessage("[00CCFF]" + Main.XPath.GetLangRoot("notifications/rune") + "\n[FFFFFF]" + label);
							break;
						}
					}
				}

				break;

			case PickType.Gold:
				// The amount is also added to the last level's collected money. This branch and
				// the Skillpoints branch need a GoldBar in the scene, because the FindObjectOfType
				// result is used without a null check.
				Main.PlayerStats.AddMoney(gold);
				Main.GlobalStatistic.LastLevelStatistic.collectedMoney += gold;
				Object.FindObjectOfType<GoldBar>().UpdateAll();

				SoundManager.Instance.PlayClip(SoundEffectClip.GOLDDROP, 0.8f);
				break;

			case PickType.Skillpoints:
				Main.PlayerStats.AddSkillpoints(skillpoints);
				Object.FindObjectOfType<GoldBar>().UpdateAll();
				break;

			case PickType.SetItem:
				setItem.Unlock();

				if (setItem.Collection.Unlocked)
				{
					NotificationManager.Instance.ShowMessage(Main.XPath.GetLangRoot("notifications/armorsetUnlocked") + "\n[FFBB00]" + setItem.Collection.Name);
					// Each known collection id adds to its own achievement counter; an unknown id
					// is only logged.
					switch (setItem.Collection.Id)
					{
						case "desert": Main.AchievementManager.AddValue("setDesert", 1); break;
						case "templer": Main.AchievementManager.AddValue("setWoods", 1); break;
						case "knight": Main.AchievementManager.AddValue("setCaves", 1); break;
						case "barbarian": Main.AchievementManager.AddValue("setIce", 1); break;
						default: Debug.Log("CANT FIND SETCOLLECTION ID!"); break;
					}
				}
				else
				{
					if (setItem.Collection.NumCollected == 1)
					{
						NotificationManager.Instance.ShowMessage(Main.XPath.GetLangRoot("notifications/armorsetDiscovered") + "\n[FFBB00]" + setItem.Collection.Name);
					}
					else
					{
						// Uses the plural text, which takes NumToCollect as its argument, when
						// NumToCollect is above 1, and the singular text otherwise.
						string description = setItem.Collection.NumToCollect > 1 ? Main.XPath.GetLangRoot("labels/collectMoreItems", setItem.Collection.NumToCollect) : Main.XPath.GetLangRoot("labels/collectOneMoreItem");
						NotificationManager.Instance.ShowMessage("[FFBB00]" + setItem.Collection.Name + "\n[FFFFFF]" + description);
					}
				}

				break;

			case PickType.Locked:
				// Spends the key, then calls the matching Init without the locked flag. That
				// rebuilds the labels and icon and sets pickType to the hidden type. SetItem
				// reuses the setItem field, and Skillpoints reuses the icon saved in lockedIcon. A
				// hidden type with no case here leaves the slot as Locked.
				Main.PlayerStats.TakeKey();

				switch (lockedPickType)
				{
					case PickType.RuneFragment:
						InitRuneFragment(); break;

					case PickType.Gold:
						InitGold(lockedGold); break;

					case PickType.SetItem:
						InitSetItem(setItem); break;

					case PickType.Skillpoints:
						InitSkillPoints(skillpoints, lockedIcon); break;

					case PickType.Trash:
						InitTrash(lockedTrash); break;
				}
				// Refreshes the key counter after TakeKey. The slot is not removed here and OnPick
				// is not raised; the revealed reward waits for another click.
				Object.FindObjectOfType<GoldBar>().UpdateKeys();

				if (OnPickSecret != null)
					OnPickSecret(this);
				break;

			default:
				// Other types, Key and Trash among them, grant nothing in this method. Only a slot
				// showing the pumpkin trash sprite adds to an achievement.
				if (icon.spriteName == "trash_pumpkin")
				{
					Main.AchievementManager.AddValue("pumpkin", 1);
				}
				break;
		}

		// Relies on the value captured before the switch, so a slot just opened with a key stays
		// in place. Without an OnPick subscriber the reward is still granted and the button
		// disabled, but the slot never animates away.
		if (OnPick != null && !locked)
		{
			OnPick(this);
			RemoveItem();
		}
	}

	/// <summary>
	/// The language cursor is reset and moved to menu/chestpick before the GetLang calls read from
	/// it. The description shows the number this fragment would become (current count + 1) out of
	/// LEVELRUNES_MAX. InitLocked must run after the fields are set, because it stores pickType and
	/// the icon as the hidden reward before overwriting them.
	/// </summary>
	public void InitRuneFragment(bool locked = false)
	{
		Main.XPath.Reset();
		Main.XPath.GoToNext("menu", "chestpick");

		pickType = PickType.RuneFragment;
		nameLabel.text = Main.XPath.GetLang("rune");
		nameColor = new Color(1, 0.68235296f, 0);
		icon.spriteName = "runefragment";

		descriptionLabel.text = Main.XPath.GetLang("runeDescription", (Main.PlayerStats.RuneFragments + 1), Props.LEVELRUNES_MAX);
		descriptionLabel.color = Color.white;

		if (locked)
			InitLocked("secret_crate", "secret_stash");

		UpdateAll();
	}

	/// <summary>
	/// Stores the item before any locking, so the Locked branch of ClickedItem can reinitialise
	/// with it. The description reads as the next collected count over the item count; for example,
	/// with 1 of 5 already collected it shows 2 and 5.
	/// </summary>
	public void InitSetItem(SetCollectionItem item, bool locked = false)
	{
		Main.XPath.Reset();
		Main.XPath.GoToNext("menu", "chestpick");

		pickType = PickType.SetItem;
		setItem = item;
		nameColor = new Color(1, 0.68235296f, 0);
		nameLabel.text = item.Name;
		icon.spriteName = item.Icon;

		descriptionLabel.text = Main.XPath.GetLang("setitem", item.Collection.NumCollected + 1, item.Collection.Items.Count);
		descriptionLabel.color = Color.white;

		if (locked)
			InitLocked("secret_crate", "secret_stash");

		UpdateAll();
	}

	/// <summary>
	/// nameColor and the description tint come from the skill point label's current colour. When
	/// locked, InitLocked saves the icon argument in lockedIcon, and the reveal passes it back in.
	/// </summary>
	public void InitSkillPoints(int points, string icon, bool locked = false)
	{
		Main.XPath.Reset();
		Main.XPath.GoToNext("menu", "chestpick");

		pickType = PickType.Skillpoints;
		skillpointsLabel.text = points.ToString();
		nameColor = skillpointsLabel.color;
		descriptionLabel.text = Main.XPath.GetLang("skillpoints");
		descriptionLabel.color = GetDescriptionColor(skillpointsLabel.color);
		this.icon.spriteName = icon;
		skillpoints = points;

		if (locked)
			InitLocked("secret_crate", "secret_stash");

		UpdateAll();
	}

	/// <summary>
	/// The text comes from the Gold payload rather than the language data, so there is no cursor
	/// navigation here; InitLocked does its own. The payload is kept in lockedGold for the reveal,
	/// and a locked gold slot always shows the stash icon.
	/// </summary>
	public void InitGold(ChestPick.Gold gold, bool locked = false)
	{
		pickType = PickType.Gold;
		goldLabel.text = gold.amount.ToString();
		nameColor = goldLabel.color;
		descriptionLabel.text = gold.descr;
		descriptionLabel.color = GetDescriptionColor(goldLabel.color);
		icon.spriteName = gold.icon;
		this.gold = gold.amount;

		if (locked)
		{
			lockedGold = gold;
			InitLocked("secret_stash");
		}

		UpdateAll();
	}

	/// <summary>
	/// Keys have no locked variant; the name takes the gold label's colour.
	/// </summary>
	public void InitKey(string icon)
	{
		Main.XPath.Reset();
		Main.XPath.GoToNext("menu", "chestpick");

		pickType = PickType.Key;
		nameLabel.text = Main.XPath.GetLang("key");
		nameLabel.color = goldLabel.color;
		nameColor = nameLabel.color;
		descriptionLabel.text = Main.XPath.GetLang("keyDescription");
		descriptionLabel.color = GetDescriptionColor(nameLabel.color);
		this.icon.spriteName = icon;

		UpdateAll();
	}

	/// <summary>
	/// Moves the current type and icon into lockedPickType and lockedIcon, then disguises the slot
	/// with the secret texts and one of the given icons. Random.Range with int arguments excludes
	/// the upper bound, so each icon can be drawn. It does not call UpdateAll; the calling Init
	/// method does.
	/// </summary>
	private void InitLocked(params string[] icons)
	{
		Main.XPath.Reset();
		Main.XPath.GoToNext("menu", "chestpick");

		lockedPickType = pickType;
		pickType = PickType.Locked;
		lockedIcon = icon.spriteName;
		nameLabel.text = Main.XPath.GetLang("secret");
		nameLabel.color = goldLabel.color;
		nameColor = nameLabel.color;
		descriptionLabel.text = Main.XPath.GetLang("secretDescription");
		descriptionLabel.color = GetDescriptionColor(nameLabel.color);
		icon.spriteName = icons[Random.Range(0, icons.Length)];
	}

	/// <summary>
	/// The name uses a fixed brown. When locked, the payload is kept in lockedTrash and the
	/// disguise uses only the crate icon.
	/// </summary>
	public void InitTrash(ChestPick.Trash trash, bool locked = false)
	{
		pickType = PickType.Trash;
		nameLabel.text = trash.name;
		nameLabel.color = new Color(0.66274509803921568627450980392157f, 0.41568627450980392156862745098039f, 0.20784313725490196078431372549020f);
		nameColor = nameLabel.color;
		descriptionLabel.text = trash.descr;
		descriptionLabel.color = GetDescriptionColor(nameLabel.color);
		icon.spriteName = trash.icon;

		if (locked)
		{
			lockedTrash = trash;
			InitLocked("secret_crate");
		}

		UpdateAll();
	}

	/// <summary>
	/// Toggles the widgets for the current type and restyles by state. It is skipped once the slot
	/// is picked, so it cannot reactivate widgets that RemoveItem hid.
	/// </summary>
	public void UpdateAll()
	{
		if (isPicked)
			return;

		// Skill points and gold hide the name label; their amount labels take its place.
		NGUITools.SetActive(nameLabel.gameObject, pickType != PickType.Skillpoints && pickType != PickType.Gold);
		NGUITools.SetActive(skillpointsLabel.gameObject, pickType == PickType.Skillpoints);
		NGUITools.SetActive(skillpointsSprite, pickType == PickType.Skillpoints);

		NGUITools.SetActive(goldContainer, pickType == PickType.Gold);

		// While the player has no keys, a locked slot is greyed out, framed red and its button
		// switched off. With keys, the normal colours come back. Because this reads the current
		// key count, calling it again after keys change updates the look.
		if (pickType == PickType.Locked && Main.PlayerStats.Keys == 0)
		{
			button.SetEnable(false, true);

			for (int i = 0; i < buttonBackgrounds.Length; i++)
			{
				buttonBackgrounds[i].color = new Color(0.5f, 0.5f, 0.5f);
			}

			iconFrame.color = new Color(0.5f, 0.2f, 0.2f);
			nameLabel.color = new Color(1, 0, 0);
			descriptionLabel.color = GetDescriptionColor(nameLabel.color);
		}
		else if (pickType == PickType.Locked)
		{
			for (int i = 0; i < buttonBackgrounds.Length; i++)
			{
				buttonBackgrounds[i].color = new Color(0.60392156862745098039215686274518f, 0.60392156862745098039215686274518f, 0.60392156862745098039215686274518f);
			}
			buttonBackgrounds[3].color = Color.white;

			iconFrame.color = Color.white;
			icon.color = Color.white;
			nameLabel.color = goldLabel.color;
			descriptionLabel.color = GetDescriptionColor(nameLabel.color);
		}
		else if (pickType == PickType.RuneFragment)
		{
			// Re-reads the fragment count, which another slot's pick may have changed since
			// InitRuneFragment.
			Main.XPath.Reset();
			Main.XPath.GoToNext("menu", "chestpick");
			descriptionLabel.text = Main.XPath.GetLang("runeDescription", (Main.PlayerStats.RuneFragments + 1), Props.LEVELRUNES_MAX);
			nameLabel.color = nameColor;
		}
		else if (pickType == PickType.SetItem)
		{
			nameLabel.color = nameColor;
		}
	}

	/// <summary>
	/// Moves each channel 20% of the way to white and leaves alpha at 1. Example: red (1, 0, 0)
	/// becomes (1, 0.2, 0.2), and grey 0.5 becomes 0.6.
	/// </summary>
	private Color GetDescriptionColor(Color color)
	{
		return new Color(color.r + ((1 - color.r) * 0.2f), color.g + ((1 - color.g) * 0.2f), color.b + ((1 - color.b) * 0.2f));
	}

	/// <summary>
	/// Runs once. It hides the button and texts, then moves and fades the remaining widgets. On
	/// each path exactly one position tween has callFinished set, so FinishedRemove and OnRemoved
	/// happen once. For gold and skill points the amount moves to local y 80 over 1.2 s and its
	/// label and sprite fade after 0.3 s, while the icon leaves in 0.8 s without the callback.
	/// Other types move only the icon.
	/// </summary>
	private void RemoveItem()
	{
		if (isPicked)
			return;

		isPicked = true;

		NGUITools.SetActive(button.gameObject, false);
		NGUITools.SetActive(descriptionLabel.gameObject, false);
		NGUITools.SetActive(nameLabel.gameObject, false);
		NGUITools.SetActive(iconShadow.gameObject, false);

		if (pickType == PickType.Skillpoints)
		{
			StartTweenPos(skillpointsContainer, 1.2f, true, 80);
			StartTweenA(skillpointsLabel.gameObject, 0.3f);
			StartTweenA(skillpointsSprite.gameObject, 0.3f);
			StartTweenPos(iconContainer, 0.8f, false, 150);
		}
		else if (pickType == PickType.Gold)
		{
			StartTweenPos(goldContainer, 1.2f, true, 80);
			StartTweenA(goldLabel.gameObject, 0.3f);
			StartTweenA(goldSprite.gameObject, 0.3f);
			StartTweenPos(iconContainer, 0.8f, false, 150);
		}
		else
		{
			StartTweenPos(iconContainer, 0.8f, true, 150);
		}

		// Icon and frame fade at once, with no delay, on every path.
		StartTweenA(icon.gameObject);
		StartTweenA(iconFrame.gameObject);
	}

	/// <summary>
	/// Adds a new TweenPosition on each call. The target is the absolute local position (0, offset,
	/// 0), not a shift, and the start position is not set here. With callFinished, the tween sends
	/// the message FinishedRemove to this object, so that method name must stay as it is.
	/// </summary>
	private void StartTweenPos(GameObject go, float duration, bool callFinished = false, float offset = 150)
	{
		TweenPosition tween = go.AddComponent<TweenPosition>();
		tween.method = UITweener.Method.EaseIn;
		tween.to = new Vector3(0, offset, 0);
		tween.duration = duration;
		tween.eventReceiver = this.gameObject;

		if (callFinished)
			tween.callWhenFinished = "FinishedRemove";
	}

	/// <summary>
	/// Fades to alpha 0 over 0.6 s, starting after wait seconds.
	/// </summary>
	private void StartTweenA(GameObject go, float wait = 0)
	{
		TweenAlpha tween = go.AddComponent<TweenAlpha>();
		tween.duration = 0.6f;
		tween.delay = wait;
		tween.to = 0;
	}

	/// <summary>
	/// Called by name from the finishing position tween; it deactivates the whole slot before
	/// notifying OnRemoved.
	/// </summary>
	public void FinishedRemove()
	{
		NGUITools.SetActive(gameObject, false);

		if (OnRemoved != null)
			OnRemoved(this);
	}

	/// <summary>
	/// The button is always switched off. The dim colours apply only when visualDisable is true and
	/// the slot has not been picked, so a slot that is animating away keeps its look.
	/// </summary>
	public void Disable(bool visualDisable = true)
	{
		button.SetEnable(false, true);

		if (!visualDisable)
			return;

		if (isPicked)
			return;

		for (int i = 0; i < buttonBackgrounds.Length; i++)
		{
			buttonBackgrounds[i].color = new Color(0.3f, 0.3f, 0.3f);
		}

		iconFrame.color = new Color(0.3f, 0.3f, 0.3f);
		Color color = new Color(0.5f, 0.5f, 0.5f);
		skillpointsLabel.color = color;
		skillpointsSprite.GetComponent<UISprite>().color = new Color(0.3f, 0.3f, 0.3f);
		goldLabel.color = color;
		goldSprite.color = new Color(0.3f, 0.3f, 0.3f);
		icon.color = color;
		nameLabel.color = color;
		descriptionLabel.color = color;
	}

	/// <summary>
	/// Switches the button back on and restores the standard greys (index 3 white), white sprites
	/// and nameColor on the labels, whatever isPicked is.
	/// </summary>
	public void Enable()
	{
		button.SetEnable(true, true);

		for (int i = 0; i < buttonBackgrounds.Length; i++)
		{
			buttonBackgrounds[i].color = new Color(0.60392156862745098039215686274518f, 0.60392156862745098039215686274518f, 0.60392156862745098039215686274518f);
		}
		buttonBackgrounds[3].color = Color.white;

		iconFrame.color = Color.white;
		skillpointsLabel.color = nameColor;
		skillpointsSprite.GetComponent<UISprite>().color = Color.white;
		goldLabel.color = nameColor;
		goldSprite.color = Color.white;
		icon.color = Color.white;
		nameLabel.color = nameColor;
		descriptionLabel.color = GetDescriptionColor(nameLabel.color);
	}
}
