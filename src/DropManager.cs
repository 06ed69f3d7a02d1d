/*
 * Places loot into the inventories of units and destructables at level start and spawns it when a
 * container is emptied. Init fills the lists: emblems go to evenly spaced units, health globes to
 * random units, and gold bags to a mix of the remaining units and the destructables. DropAt later
 * spawns each stored item's prefab at the container and credits gold straight to the player
 * through DropGold. A separate list of weighted DropTemplates can be filtered by tag and
 * normalised.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One weighted drop entry. curChance starts at stdChance and is the raw weight; normalizedChance
/// is only filled in by recalculateChances.
/// </summary>
[System.Serializable]
public class DropTemplate
{
	public DropType type;
	public GameObject dropObj;
	public float stdChance;
	public float increase;
	public float curChance;
	public float normalizedChance;
	public GameTag[] gameTags;
	
	public Color debugColor = Color.black;
	public string name = string.Empty;

	/// <summary>
	/// The default tag array has one element holding GameTag's default value.
	/// </summary>
	public DropTemplate(DropType type, float stdChance, float increase = 0f) : this(type, stdChance, increase, new GameTag[1]) {}

	public DropTemplate(DropType type, float stdChance, float increase, GameTag[] gameTags) : this(type, stdChance, increase, gameTags, null) {}

	public DropTemplate(DropType type, float stdChance, float increase, GameTag[] gameTags, GameObject dropObj)
	{
		this.type = type;
		this.stdChance = stdChance;
		this.increase = increase;
		this.curChance = stdChance;
		this.dropObj = dropObj;
		this.gameTags = gameTags;

		// The name is cached here and does not follow later changes to type or dropObj.
		name = ToString();
	}

	public bool HasGameTag(GameTag target)
	{
		// A template carrying GameTag.All matches any target.
		foreach (GameTag gameTag in gameTags)
			if (GameTag.All == gameTag || gameTag == target)
				return true;
		return false;
	}

	public override string ToString()
	{
		if (type == DropType.Other)
			return dropObj.name;

		// The "f" format yields the enum member's name.
		return type.ToString("f");
	}
}

public class DropManager : MonoBehaviour
{
	private const string goldDropPrefabPath = "Gameitems/GoldRunes/CoinSpawner";
	public const string healthDropPrefabPath = "Gameitems/HealthItems/HealthGlobe";
	private const string manaDropPrefabPath = "Gameitems/HealthItems/ManaGlobe";
	private const string emblemFirePrefabPath = "Gameitems/PowerUps/EmblemOfFire";
	private const string emblemIcePrefabPath = "Gameitems/PowerUps/EmblemOfIce";
	private const string emblemVampirePrefabPath = "Gameitems/PowerUps/EmblemOfVampire";

	/// <summary>
	/// Every spawned drop is parented under this object; Reset replaces it with a new one.
	/// </summary>
	private GameObject dropParent;
	private Range goldDrop;
	private int healthDrops = 0;
	private int manaDrops = 0;
	private int goldDrops = 0;

	private List<DropTemplate> dropTemplates = new List<DropTemplate>();
	private List<IInventoryOwner> units = new List<IInventoryOwner>();
	private List<IInventoryOwner> destructables = new List<IInventoryOwner>();

	private GameObject goldDropPrefab
	{
		get { return Game.AssetLibrary.Get(goldDropPrefabPath, "Models/"); }
	}

	private GameObject healthDropPrefab
	{
		get { return Game.AssetLibrary.Get(healthDropPrefabPath, "Models/"); }
	}

	private float healthPerDrop
	{
		// Reads the refresh amount from the first child of the health prefab; Init uses it to turn
		// the level's health budget into a globe count.
		get { return healthDropPrefab.transform.GetChild(0).GetComponent<CollectableLife>().lifeRefresh; }
	}

	private GameObject manaDropPrefab
	{
		get { return Game.AssetLibrary.Get(manaDropPrefabPath, "Models/"); }
	}
	
	private float manaPerDrop
	{
		get { return manaDropPrefab.transform.GetChild(0).GetComponent<CollectableMana>().manaRefresh; }
	}

	private GameObject emblemFirePrefab
	{
		get { return Game.AssetLibrary.Get(emblemFirePrefabPath, "Models/"); }
	}

	private GameObject emblemIcePrefab
	{
		get { return Game.AssetLibrary.Get(emblemIcePrefabPath, "Models/"); }
	}

	private GameObject emblemVampirePrefab
	{
		get { return Game.AssetLibrary.Get(emblemVampirePrefabPath, "Models/"); }
	}

	public InventoryItem SecretKey
	{
		get { return new InventoryItem("Gameitems/Keys/KeySecret"); }
	}

	void Awake()
	{
		Reset();
	}

	public void StartUnit()
	{
		Init();
	}

	public void Init()
	{
		// Only templates with an empty inventory join the pool, so preset inventory items are kept
		// as they are.
		List<MonsterTemplate> templates = Game.UnitManager.Templates;
		for (int i = 0; i < templates.Count; i++)
		{
			if (!templates[i].Inventory.HasItems)
			{
				units.Add(templates[i]);
			}
			else
			{
				Debug.Log("Detected Inventory-Item at: " + templates[i].prefab.name);
			}
		}

		List<Destructable> destructables = Game.UnitManager.Destructables;
		foreach (Destructable destructable in destructables)
		{
			this.destructables.Add(destructable);
		}

		LevelParameters levelParameters = Game.LevelParameters;
		List<InventoryItem> emblems = GetEmblems(levelParameters.emblemTypes, levelParameters.emblemDrop);

		// Emblems are placed first, and PlaceItemsLinear removes the units it used, so health
		// globes land on other units.
		PlaceItemsLinear(units, emblems);
		// The count is truncated, for example a healthDrop of 100 with 30 per globe gives 3
		// globes.
		PlaceItems(units, healthDropPrefabPath, (int) (levelParameters.healthDrop / healthPerDrop));

		// The units left after emblem and health placement join the destructables, so the gold bag
		// count below is based on both.
		this.destructables.AddRange(units);

		List<InventoryItem> goldBags = GetGoldBags(levelParameters.goldDrop, this.destructables.Count);
		PlaceItems(this.destructables, goldBags);
	}

	public void RecalculateDropChances()
	{
		recalculateChances(dropTemplates);
	}

	public void Add(DropTemplate dropTemplate)
	{
		dropTemplates.Add(dropTemplate);
	}

	/// <summary>
	/// An item can take both branches: its prefab is spawned, and if it is Gold its amount is also
	/// credited through DropGold. When the spawned object holds an inventory-owning Collectable,
	/// the item is handed to it.
	/// </summary>
	public void DropAt(ItemContainer target)
	{
		if (target != null && target.Inventory.HasItems)
		{
			List<InventoryItem> items = target.Inventory.CollectAll();
			foreach (InventoryItem item in items)
			{
				if (item.prefab != null)
				{
					GameObject drop = DropOjectAt(item.prefab, target.gameObject);
					Collectable collectable = drop.GetComponentInChildren<Collectable>();

					if (collectable != null && collectable is IInventoryOwner)
					{
						((IInventoryOwner) collectable).Inventory.Add(item);
					}
				}

				if (item is Gold)
				{
					DropGold(target.transform, (item as Gold).Amount);
				}
			}
		}
	}

	public GameObject DropOjectAtWithOffset(GameObject drop, GameObject target, float offset)
	{
		GameObject newObject = Object.Instantiate(drop);
		newObject.transform.position = GeneralHelper.GetRandomPosAroundCenter(target.transform.position, offset);
		newObject.transform.parent = dropParent.transform;
		return newObject;
	}

	/// <summary>
	/// Templates tagged All are always taken. Others are taken when any target tag is All or
	/// matches, and the break keeps each template from being added twice. The normalisation below
	/// writes to the shared template objects, so it overwrites values set by
	/// RecalculateDropChances.
	/// </summary>
	public List<DropTemplate> findTemplatesByTags(GameTag[] targetTags)
	{
		List<DropTemplate> selectedTemplates = new List<DropTemplate>();
		foreach (DropTemplate template in dropTemplates)
		{
			if (template.HasGameTag(GameTag.All))
			{
				selectedTemplates.Add(template);
				continue;
			}

			foreach (GameTag targetTag in targetTags)
			{
				if (GameTag.All == targetTag || template.HasGameTag(targetTag))
				{
					selectedTemplates.Add(template);
					break;
				}
			}
		}

		recalculateChances(selectedTemplates);

		return selectedTemplates;
	}

	public void Reset()
	{
		dropParent = new GameObject("Drops");
		dropTemplates.Clear();
		units.Clear();
		destructables.Clear();
	}

	/// <summary>
	/// Each of the num emblems picks a type uniformly, because the integer Random.Range excludes
	/// its upper bound. An empty types array gives an empty list.
	/// </summary>
	private List<InventoryItem> GetEmblems(LevelParameters.EmblemType[] types, int num)
	{
		List<InventoryItem> items = new List<InventoryItem>();

		if (types.Length == 0)
			return items;

		for (int i = 0; i < num; i++)
		{
			LevelParameters.EmblemType emblemType = types[Random.Range(0, types.Length)];
			switch (emblemType)
			{
				case LevelParameters.EmblemType.Fire:
					items.Add(new InventoryItem(emblemFirePrefabPath));
					break;
				case LevelParameters.EmblemType.Ice:
					items.Add(new InventoryItem(emblemIcePrefabPath));
					break;
				case LevelParameters.EmblemType.Vampire:
					items.Add(new InventoryItem(emblemVampirePrefabPath));
					break;
			}
		}

		return items;
	}

	/// <summary>
	/// Example: a total of 1000 over 100 containers. Above 70 containers the total scales up to
	/// round(1000*100/70) = 1429. Only 80% of the containers get bags, here 80, which gives an
	/// average of 17.86. Each bag is 0.7 to 1.3 times that, so 13 to 23. A small total is raised:
	/// 20 over 10 gives 8 bags at the minimum average of 5, so the bags hold more than the
	/// requested total.
	/// </summary>
	private List<InventoryItem> GetGoldBags(int totalAmount, int containerCount, int minimumAverage = 5)
	{
		List<InventoryItem> items = new List<InventoryItem>();

		if (containerCount > 70)
			totalAmount = Mathf.RoundToInt(totalAmount * (float) containerCount / 70f);

		containerCount = Mathf.RoundToInt(containerCount * 0.8f);

		float average = containerCount > 0 ? totalAmount / (float) containerCount : 0;
		if (average < minimumAverage)
			average = minimumAverage;

		for (int i = 0; i < containerCount; i++)
		{
			float spreadFactor = Random.Range(0.7f, 1.3f);

			float bagAmount = average * spreadFactor;
			int roundedBagAmount = Mathf.RoundToInt(bagAmount);

			Gold gold = new Gold(roundedBagAmount, goldDropPrefabPath);
			items.Add(gold);
		}

		return items;
	}

	/// <summary>
	/// The count is clamped to the number of containers.
	/// </summary>
	private void PlaceItems(List<IInventoryOwner> container, string prefabPath, int count)
	{
		if (count > container.Count)
			count = container.Count;

		for (int i = 0; i < count; i++)
		{
			IInventoryOwner unit = container.PopRandom();
			unit.Inventory.Add(new InventoryItem(prefabPath));
		}
	}

	/// <summary>
	/// Pairs a random container with a random item until either list runs out.
	/// </summary>
	private void PlaceItems(List<IInventoryOwner> containerList, List<InventoryItem> items)
	{
		while (containerList.Count > 0 && items.Count > 0)
		{
			IInventoryOwner container = containerList.PopRandom();
			InventoryItem item = items.PopRandom();

			container.Inventory.Add(item);
		}
	}
	
	/// <summary>
	/// Example: 10 containers and 3 items give spacing 3 and start index 1, so items go to indices
	/// 1, 4 and 7. The last index is always below the container count. The used owners are removed
	/// only after the loop so the indices stay valid while placing.
	/// </summary>
	private void PlaceItemsLinear(List<IInventoryOwner> containerList, List<InventoryItem> items)
	{
		if (items.Count > 0)
		{
			if (containerList.Count >= items.Count)
			{
				// Both operands are ints, so the division already truncates.
				int spacing = Mathf.FloorToInt(containerList.Count / items.Count); //The spacing in the list
				int initialIndex = Mathf.FloorToInt(spacing / 2); //Inital start offset for the items
				List<IInventoryOwner> lastPlaced = new List<IInventoryOwner>(); //List of used. Need for removal

				while (items.Count > 0)
				{
					InventoryItem item = items.PopRandom();
					IInventoryOwner owner = containerList[initialIndex];
					owner.Inventory.Add(item);
					lastPlaced.Add(owner);

					initialIndex += spacing;
				}

				foreach(IInventoryOwner unit in lastPlaced)
					containerList.Remove(unit);
			}
			else
			{
				Debug.LogWarning("Cant place Inventory Items because there are too few containers!");
			}
		}
	}

	/// <summary>
	/// The Nothing type spawns nothing. A Gold template spawns its object and also credits a random
	/// amount from goldDrop.
	/// </summary>
	private void dropTemplateAt(DropTemplate template, GameObject target)
	{
		if (template.type != DropType.Nothing)
		{
			DropOjectAt(template.dropObj, target);

			//Special drop case for gold
			if (DropType.Gold == template.type)
			{
				DropGold(target.transform, goldDrop.randomInt());
			}
		}
	}

	/// <summary>
	/// The amount is scaled by the player's goldDropMultiplier and then rounded. Mathf.RoundToInt
	/// rounds halves to even, so 15 gold at 1.5 gives 22.5 and credits 22. The same value goes to
	/// the player's money, the statistics and the popup.
	/// </summary>
	private void DropGold(Transform trans, int gold)
	{
		CollectingObject collectingObject = Game.UnitManager.Player.GetComponent<CollectingObject>();
		float moneyScale = collectingObject.goldDropMultiplier;

		int collectedGoldamount = Mathf.RoundToInt(moneyScale * (float) gold);

		Main.PlayerStats.AddMoney(collectedGoldamount);
		Game.Statistic.collectedMoney += collectedGoldamount;

		Game.IngameGui.showPopup(Game.IngameGui.popupGold, trans, collectedGoldamount.ToString());
	}

	private GameObject DropOjectAt(GameObject drop, GameObject target)
	{
		GameObject newObject = Object.Instantiate(drop);
		newObject.transform.position = target.transform.position;
		newObject.transform.parent = dropParent.transform;
		return newObject;
	}

	/// <summary>
	/// Divides each weight by the sum, for example weights 2, 1 and 1 give 0.5, 0.25 and 0.25.
	/// </summary>
	private void recalculateChances(List<DropTemplate> templates)
	{
		float totalChances = 0;
		foreach (DropTemplate template in templates)
			totalChances += template.curChance;

		float divRatio = 1 / totalChances;
		foreach (DropTemplate template in templates)
			template.normalizedChance = template.curChance * divRatio;
	}
}
