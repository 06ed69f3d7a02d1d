/*
 * Runs the chest screen after a level: it fills six chest slots with rewards, lets the player open
 * a limited number of them and then moves on to another screen. Start first builds the reward
 * pools (set items, one precious gold amount, six gold amounts, trash). It then chooses six slot
 * types, fixed for the tutorial or randomly weighted, and ApplyChestpicks gives pickTypes[i] to
 * items[i], locked when i is in lockedIndexes. The item callbacks then drive picksLeft, the
 * headline and which slots are enabled, and removing the last picked item saves and starts the
 * exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestPick : MonoBehaviour
{
	public UILabel headline;
	public GoldBar goldBar;
	/// <summary>
	/// ApplyChestpicks reads pickTypes[i] for every index here, and pickTypes holds six entries, so
	/// this array must not be longer than six.
	/// </summary>
	public ChestPickItem[] items;

	//fields for descriptions
	private int picksLeft = 3;
	private bool tutorialMode = false;
	/// <summary>
	/// Set when a rune fragment slot is removed while the player holds exactly one fragment; it
	/// sends the exit to the story screen instead of the statistics.
	/// </summary>
	private bool pickedFirstRune = false;
	/// <summary>
	/// Only the removal of this item after the final pick ends the screen.
	/// </summary>
	private ChestPickItem lastPicked;
	private List<SetCollectionItem> setItems;
	private string skillpointDescr;
	/// <summary>
	/// Drawn once, so every PreciousItem slot shows the same amount.
	/// </summary>
	private Gold preciousItem;
	private List<Gold> goldItems;
	private List<Trash> trashItems;

	//fields for random distribution in improved version
	private List<ChestPickItem.PickType> pickTypes = new List<ChestPickItem.PickType>();
	private List<int> lockedIndexes = new List<int>();

	public struct Gold
	{
		public int amount;
		public string descr, icon;
		
		public Gold (int amount, string descr, string icon)
		{
			this.amount = amount;
			this.descr = descr;
			this.icon = icon;
		}
	}
	
	public struct Trash
	{
		public string name, descr, icon;
		
		public Trash (string name, string descr, string icon)
		{
			this.name = name;
			this.descr = descr;
			this.icon = "trash_"+icon;
		}
	}

	private void Start()
	{
		// The tutorial chest appears only after the tutorial level and until HandleItemRemoved
		// sets the completion flag and saves.
		tutorialMode = (Main.PlayerStats.LastPlayedLevel == Props.LEVEL_TUTORIAL && !Main.PlayerStats.chestTutorialCompleted);

		//init chestpick items
		InitSetItems();
		InitPrecious ();
		InitGold ();
		InitTrash ();
		if(tutorialMode)
		{
			CreateTutorialPicks ();
		}
		else
		{
			CalculateChestpicksImproved ();
		}
		
		//apply selected picks in single items
		ApplyChestpicks ();
		
		//register events
		foreach (ChestPickItem item in items) 
		{
			item.OnPick = HandleItemPicked;
			item.OnPickLocked = HandleSecretLocked;
			item.OnRemoved = HandleItemRemoved;
			item.OnPickSecret = HandleSecretOpened;
		}
		
		UpdateHeadline ();
		if(tutorialMode)
		{
			// Only the rune fragment slot starts enabled, so it has to be the first tutorial pick.
			DisableAll(ChestPickItem.PickType.RuneFragment);
		}
		Main.SoundManager.PlayMusic(SoundEffectClip.MUSIC_ACTI_CHEST, false, 0, true);
	}

	private void HandleItemPicked(ChestPickItem item)
	{
		UpdateItems();
		lastPicked = item;
		picksLeft --;
		if(picksLeft == 0)
		{
			DisableAll();
		}
		else
		{
			// picksLeft reaches 3 here only in the tutorial, which starts at 4: the fragment has
			// been taken, so every other slot is enabled and the fragment slot is disabled.
			if(picksLeft == 3)
			{
				EnableAll(ChestPickItem.PickType.RuneFragment);
				UpdateItems();
			}
		}
		UpdateHeadline ();
		goldBar.UpdateAll ();
	}

	private void HandleSecretLocked (ChestPickItem item)
	{
	}

	private void HandleSecretOpened (ChestPickItem item)
	{
		goldBar.UpdateKeys ();
		UpdateItems ();
	}

	private void HandleIAPBought ()
	{
		goldBar.UpdateAll ();
		UpdateItems ();
	}

	private void HandleItemRemoved(ChestPickItem item)
	{
		if(item.pickType == ChestPickItem.PickType.RuneFragment && Main.PlayerStats.RuneFragments == 1)
		{
			pickedFirstRune = true;
		}
		
		// The exit waits for the removal of the final pick, not the pick itself, so that item's
		// removal finishes before saving and leaving.
		if(picksLeft == 0)
		{
			if(item.Equals(lastPicked))
			{
				if(tutorialMode)
				{
					Main.PlayerStats.chestTutorialCompleted = true;
				}
				Main.SaveGame.Save ();
				StartCoroutine(LeaveChestpick());
			}
		}
	}

	private IEnumerator LeaveChestpick()
	{
		yield return CustomTime.WaitForRealSeconds(0.5f);
		if(pickedFirstRune)
		{
			// SelectedLevel's setter keeps the previous level in LastSelected while the selection
			// is cleared to -1.
			Main.ScreenManager.SelectedLevel = -1;
			Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Story);
		}
		else
		{
			Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Statistic);
		}
	}

	/// <summary>
	/// Takes every locked item of every locked collection; an item whose collection's MinLevel is
	/// above the player's unlocked level still gets in with a 30% roll per item.
	/// </summary>
	private void InitSetItems ()
	{
		List<SetCollectionItem> tempList = new List<SetCollectionItem> ();
		float rnd = 0.3f;
		foreach (SetCollection collection in Main.SetCollectionManager.Collections) 
		{
			if(!collection.Unlocked)
			{
				foreach (SetCollectionItem item in collection.Items) 
				{
					if(!item.Unlocked)
					{
						if(Main.PlayerStats.UnlockedLevel >= collection.MinLevel || Random.value <= rnd)
						{
							tempList.Add(item);
						}
					}
				}
			}
		}
		
		setItems = tempList;
		GeneralHelper.Shuffle(setItems);
	}

	private void InitPrecious ()
	{
		Main.XPath.Reset ();
		Main.XPath.GoToNext("golditems");
		float minAmount = Props.GOLD_MINPRECIOUS;
		float maxAmount = Props.GOLD_MAXPRECIOUS;
		// Dividing by 100, rounding and multiplying back gives a whole multiple of 100: a draw of
		// 17.6 rounds to 18 and gives 1800.
		int rndAmount = Mathf.RoundToInt(Random.Range(minAmount / 100f, maxAmount / 100f)) * 100;
		
		//now get the correct description entry and the type
		string suffix = Props.GOLD_ICON_BY_AMOUNT(rndAmount);
		string descr = Main.XPath.GetLang(suffix);
		
		//set type
		preciousItem = new Gold(rndAmount, descr, suffix);
	}

	private void InitGold ()
	{
		Main.XPath.Reset ();
		Main.XPath.GoToNext ("golditems");
		float averageGold = Props.GOLD_AVERAGE;
		goldItems = new List<Gold> ();
		// Six amounts, enough for a layout where every slot is gold.
		for (int i = 0; i < 6; i++) 
		{
			// Average times a factor of 0.5 to 2 plus the drop bonus: with an average of 100, a
			// draw of 1.3 and a bonus of 0.2 this gives 150.
			int rnd = Mathf.RoundToInt(averageGold * (Random.Range(0.5f, 2f) + Main.CharacterStatsManager.GoldDropFactor));
			
			string suffix = Props.GOLD_ICON_BY_AMOUNT(rnd);
			string goldDescr = Main.XPath.GetLang(suffix);
			goldItems.Add (new Gold(rnd, goldDescr, suffix));
		}
		GeneralHelper.Shuffle(goldItems);
	}

	private void InitTrash ()
	{
		trashItems = new List<Trash>();
		Main.XPath.Reset ();
		Main.XPath.GoToNext ("trashitems");
		var trash = Main.XPath.Nav.Select ("trash");
		int pos = 0;
		// Each trash node takes the TRASH_ICONS entry at its position, so that array needs at
		// least as many entries as there are trash nodes.
		foreach (System.Xml.XPath.XPathNavigator iter in trash) 
		{
			XpathHelper helper = new XpathHelper(iter);
			trashItems.Add(new Trash(helper.GetLang("name"), helper.GetLang("description"), Props.TRASH_ICONS[pos ++]));
		}
	}

	/// <summary>
	/// Fixed layout of one slot of each special type plus two gold, shuffled; the skillpoint slot
	/// is always locked, and picksLeft becomes 4 so the headline shows the rune tutorial text.
	/// </summary>
	private void CreateTutorialPicks ()
	{
		//skillpoints, gold, precious, gold, runefragment, set
		pickTypes.Add (ChestPickItem.PickType.SetItem);
		pickTypes.Add (ChestPickItem.PickType.Skillpoints);
		pickTypes.Add (ChestPickItem.PickType.PreciousItem);
		pickTypes.Add (ChestPickItem.PickType.Gold);
		pickTypes.Add (ChestPickItem.PickType.Gold);
		pickTypes.Add (ChestPickItem.PickType.RuneFragment);
		GeneralHelper.Shuffle (pickTypes);
		
		for (int i = 0; i < 6; ++i) 
		{
			if(pickTypes[i] == ChestPickItem.PickType.Skillpoints)
		    {
		    	lockedIndexes.Add(i);
		    }
		}
		
		picksLeft = 4;
	}

	private void CalculateChestpicksImproved ()
	{
		int minimumNumberOfPicks = 3;
		int maximumNumberOfPicks = 5;
		// 1 - sqrt(U) leans towards 0, so low values, and with them fewer special slots, are the
		// most common.
		float rnd = 1f - Mathf.Sqrt (Random.value);
		
		// Lerp from 2 + ItemChance towards 5, clamped to 3..5 and rounded: with ItemChance 0, rnd
		// 0.1 gives 2.3, clamped to 3; rnd 0.8 gives 4.4, rounded to 4.
		int numberOfPicks = Mathf.RoundToInt(Mathf.Clamp(Mathf.Lerp(2 + Main.CharacterStatsManager.ItemChance, maximumNumberOfPicks, rnd), minimumNumberOfPicks, maximumNumberOfPicks));
		
		//get available setItem and max one fragment
		int n_fragment = 0;
		int n_setitem = 0;
		int step = 0;
		// Each pass adds at most one type, so the loop stops at exactly numberOfPicks; steps cycle
		// 0 to 3: one fragment at most while the player is below LEVELRUNES_MAX, set items (60%,
		// no more than setItems holds), skillpoints (60%) and precious (50%), the last two
		// repeatable.
		do
		{
			switch(step)
			{
			case 0:
				if(Main.PlayerStats.RuneFragments + n_fragment < Props.LEVELRUNES_MAX && n_fragment == 0)
				{
					pickTypes.Add(ChestPickItem.PickType.RuneFragment);
					n_fragment ++;
				}
				break;
				
			case 1:
				if(setItems.Count - n_setitem > 0 && Random.value < 0.6f)
				{
					pickTypes.Add(ChestPickItem.PickType.SetItem);
					n_setitem ++;
				}
				break;
				
			case 2:
				if(Random.value < 0.6f)
				{
					pickTypes.Add(ChestPickItem.PickType.Skillpoints);
				}
				break;
				
			case 3:
				if(Random.value < 0.5f)
				{
					pickTypes.Add(ChestPickItem.PickType.PreciousItem);
				}
				break;
				
			default:
				pickTypes.Add(ChestPickItem.PickType.Gold);
				break;
			}
			
			//prepare for next loop
			if(step < 3)
			{
				step ++;
			}
			else
			{
				step = 0;
			}
		} while(pickTypes.Count < numberOfPicks);
		
		//make sure we have at least one gold pick
		pickTypes.Add (ChestPickItem.PickType.Gold);
		
		//fill up with trash
		while(pickTypes.Count < 6)
		{
			if(Random.value < 0.3f)
			{
				pickTypes.Add(ChestPickItem.PickType.Trash);
			}
			else
			{
				pickTypes.Add (ChestPickItem.PickType.Gold);
			}
		}
		
		GeneralHelper.Shuffle(pickTypes);
		
		//determine item, that should be locked
		List<int> lockCandidates = new List<int>();
		for(int i = 0; i < 6; ++i)
		{
			if(pickTypes[i] == ChestPickItem.PickType.RuneFragment)
			{
				lockCandidates.Add (i);
			}
			if(pickTypes[i] == ChestPickItem.PickType.PreciousItem)
			{
				lockCandidates.Add (i);
			}
			if(pickTypes[i] == ChestPickItem.PickType.SetItem)
			{
				lockCandidates.Add (i);
			}
			if(pickTypes[i] == ChestPickItem.PickType.Skillpoints)
			{
				lockCandidates.Add (i);
			}
		}
		
		//find correct amount of fields to lock
		int freeAccessCount = Main.PlayerStats.Keys > 1 ? 2 : 1;
		int lockedCount = Random.Range(0, freeAccessCount+1); //on free accesses, we need at least one "free" item to avoid hassle
		
		lockCandidates.Shuffle ();
		
		// Stops early when there are fewer candidates than lockedCount.
		for(int i = 0; i < lockedCount && i < lockCandidates.Count; ++i)
		{
			this.lockedIndexes.Add (lockCandidates[i]);
		}
	}

	/// <summary>
	/// Rolls fragments, set items, a precious item and skillpoints with chances raised by
	/// ItemChance, keeps at most six, fills with trash or gold and locks one or two special slots.
	/// </summary>
	private void CalculateChestpicks ()
	{
		float chanceFragment = 0.5f;
		float chanceSetItem = 0.5f + Main.CharacterStatsManager.ItemChance;
		float chanceSkillpoints = 0.4f + Main.CharacterStatsManager.ItemChance;
		float chancePrecious = 0.4f + Main.CharacterStatsManager.ItemChance;
		float chanceAdditionalFragment = 0.1f + Main.PlayerStats.Keys * 0.05f;
		float chanceLockSomeItems = 0.4f + Main.PlayerStats.Keys * 0.1f;
		
		int pickCount = 6;
		
		// Two fragment rolls while the player is more than two below LEVELRUNES_MAX, otherwise
		// one.
		int loop = Main.PlayerStats.RuneFragments < Props.LEVELRUNES_MAX - 2 ? 2 : 1;
		for(int i = 0; i < loop; ++i)
		{
			if((Random.Range(0f, 1f) < chanceFragment) && Main.PlayerStats.RuneFragments < Props.LEVELRUNES_MAX)
			{
				pickTypes.Add(ChestPickItem.PickType.RuneFragment);
			}
		}
		
		loop = Random.value < chanceAdditionalFragment ? 2 : 1;
		for(int i = 0; i < loop; ++i)
		{
			if((Random.Range(0f, 1f) < chanceSetItem) && (setItems.Count - i) > 0)
			{
				pickTypes.Add(ChestPickItem.PickType.SetItem);
			}
		}
		
		loop = 1;
		for(int i = 0; i < loop; ++i)
		{
			if(Random.Range(0f, 1f) < chancePrecious)
			{
				pickTypes.Add(ChestPickItem.PickType.PreciousItem);
			}
			if(Random.Range(0f, 1f) < chanceSkillpoints)
			{
				pickTypes.Add(ChestPickItem.PickType.Skillpoints);
			}
		}
		
		int randomPickCount = pickTypes.Count;
		
		GeneralHelper.Shuffle (pickTypes);
		pickTypes = pickTypes.GetRange (0, Mathf.Min (pickCount, pickTypes.Count));
		
		while (pickTypes.Count < 6) 
		{
			if (Random.value < 0.3f) 
			{
				pickTypes.Add (ChestPickItem.PickType.Trash);
			} 
			else 
			{
				pickTypes.Add (ChestPickItem.PickType.Gold);
			}
		}
		GeneralHelper.Shuffle (pickTypes);
		
		//calculate possibly disabled picks --- at least one pick should be present
		//look for runefragments, special items and skillpoints
		//adjust chance by picks-left and keys
		
		List <int> fragmentsSetsSkillpoints = new List<int> ();
		List <int> noGoldItems = new List<int> ();
		int minOpenCount = 0;
		
		for (int i = 0; i < 6; i++) 
		{
			if(pickTypes[i] == ChestPickItem.PickType.RuneFragment)
			{
				fragmentsSetsSkillpoints.Add(i);
			}
			if(pickTypes[i] == ChestPickItem.PickType.PreciousItem)
			{
				fragmentsSetsSkillpoints.Add(i);
			}
			if(pickTypes[i] == ChestPickItem.PickType.SetItem)
			{
				fragmentsSetsSkillpoints.Add(i);
			}
			if(pickTypes[i] == ChestPickItem.PickType.Skillpoints)
			{
				fragmentsSetsSkillpoints.Add(i);
			}
		}
		
		//if we have picks left
		if(fragmentsSetsSkillpoints.Count > 0)
		{
			fragmentsSetsSkillpoints.Shuffle ();
			
			//calculate amount of open picks - we will have one open pick at least - maybe two
			int freeAccessCount = Main.PlayerStats.Keys;
			// One special slot is locked when more than one was rolled, a second with
			// chanceLockSomeItems when more than two were.
			if(randomPickCount > 1)
			{
				lockedIndexes.Add(fragmentsSetsSkillpoints.PopRandom ());
			}
			if(randomPickCount > 2)
			{
				//if we have still some left
				if(fragmentsSetsSkillpoints.Count > 0 && Random.value < chanceLockSomeItems)
				{
					lockedIndexes.Add(fragmentsSetsSkillpoints.PopRandom());
				}
			}
		}
	}

	private void ApplyChestpicks ()
	{
		//apply calculated pickTypes to single ChestpickItems
		string skillpointIcon;
		int skillpointCount = 0;
		for(int i = 0; i < items.Length; ++i)
		{
			ChestPickItem item = items[i];
			switch(pickTypes[i])
			{
			case ChestPickItem.PickType.RuneFragment:
				item.InitRuneFragment(IsLocked(i));
				break;
				
			case ChestPickItem.PickType.SetItem:
				// The tutorial layout does not check setItems, so an empty pool turns the slot
				// into unlocked trash.
				if(setItems.Count > 0)
				{
					item.InitSetItem (setItems[0], IsLocked(i));
					setItems.RemoveAt (0);
				}
				else
				{
					item.InitTrash (trashItems[Random.Range (0, trashItems.Count)], false);
				}
				break;
				
			case ChestPickItem.PickType.PreciousItem:
				item.InitGold (preciousItem, IsLocked(i));
				break;
				
			case ChestPickItem.PickType.Skillpoints:
				// 30% chance of 3 points with the tome icon, otherwise 1 point with the scroll
				// icon.
				skillpointCount = Random.value < 0.3f ? 3 : 1;
				skillpointIcon = skillpointCount > 2 ? "skillpoints_tome" : "skillpoints_scroll";
				item.InitSkillPoints (skillpointCount, skillpointIcon, IsLocked(i));
				break;
				
			case ChestPickItem.PickType.Gold:
				item.InitGold (goldItems[0], IsLocked(i));
				goldItems.RemoveAt(0);
				break;
				
			case ChestPickItem.PickType.Trash:
				item.InitTrash (trashItems[Random.Range (0, trashItems.Count)], IsLocked(i));
				break;
			}
		}
	}

	private bool IsLocked (int index)
	{
		return lockedIndexes.Contains (index);
	}

	private void UpdateHeadline ()
	{
		Main.XPath.Reset ();
		Main.XPath.GoToNext ("menu", "chestpick");
		
		if(picksLeft == 4)
		{
			headline.text = Main.XPath.GetLang ("runeTutorial");
		}
		else if(picksLeft == 3)
		{
			headline.text = Main.XPath.GetLang ("headline");
		}
		else if(picksLeft == 0)
		{
			// The integer Random.Range excludes 5, so the suffix is 1 to 4.
			headline.text = Main.XPath.GetLang ("noteNoMorePicks" + Random.Range (1, 5));
		}
		else
		{
			headline.text = Main.XPath.GetLang ("notePicksLeft", picksLeft);
		}
	}

	private void UpdateItems ()
	{
		foreach (ChestPickItem item in items) 
		{
			item.UpdateAll();
		}
	}

	/// <summary>
	/// Items of exceptPickType are enabled instead; with the default Undefined every item whose
	/// type is not Undefined is disabled.
	/// </summary>
	private void DisableAll(ChestPickItem.PickType exceptPickType = ChestPickItem.PickType.Undefined)
	{
		foreach (ChestPickItem item in items) 
		{
			if(item.pickType != exceptPickType)
			{
				item.Disable(true);
			}
			else
			{
				item.Enable ();
			}
		}
	}

	/// <summary>
	/// Mirror of DisableAll: items of exceptPickType are disabled, all others enabled.
	/// </summary>
	private void EnableAll(ChestPickItem.PickType exceptPickType = ChestPickItem.PickType.Undefined)
	{
		foreach (ChestPickItem item in items) 
		{
			if(item.pickType != exceptPickType)
			{
				item.Enable();
			}
			else
			{
				item.Disable(true);
			}
		}
	}
}
