using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The Game scene and the prefabs a level build loads (their files are not here), built as they
/// would hold them: each object with the components its scripts look up and the inspector fields
/// that name objects set. The game then builds the level through its own steps.
/// </summary>
static class GameScene
{
	/// <summary>
	/// From the level menu into the Game scene of the level, as the menu goes (the level's seed
	/// through Game.OverwriteSeed when given); the level is then built frame by frame.
	/// </summary>
	public static void Enter(int levelId, int? seed = null)
	{
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.LevelMenu);
		Main.ScreenManager.SelectedLevel = levelId;
		Main.ScreenManager.ChangeScreen(ScreenManager.Screens.Game);
		Assert.Equal("Game", Application.loadedLevelName);
		BuildPrefabs();
		BuildScene();
		if (seed.HasValue)
			Game.OverwriteSeed = seed.Value;
	}

	/// <summary>
	/// Frames until the level runs. The monsters' prefabs get their kinds' parts once the builder
	/// has picked them, before the first one spawns; a boss level's end boss is a boss.
	/// </summary>
	public static void RunUntilBuilt()
	{
		for (int i = 0; i < 200 && (Game.UnitManager == null || Game.UnitManager.Templates.Count == 0); i++)
			EngineLoop.RunFrames(1);
		foreach (MonsterTemplate template in Game.UnitManager.Templates)
			Monster(template.prefab).GetComponent<Enemy>().isBoss |= Game.IsBossLevel && template.isMiniBoss;
		for (int i = 0; i < 20 && !Game.IsRunning; i++)
			EngineLoop.RunFrames(1);
		Assert.True(Game.IsRunning);
	}

	/// <summary>Frames until the intro (the camera's zoom and fade-in) has played and the player has control.</summary>
	public static void RunUntilIntroEnds()
	{
		for (int i = 0; i < 120 && Game.GameplayCam.IsInCutScene; i++)
			EngineLoop.RunFrames(1);
		Assert.False(Game.GameplayCam.IsInCutScene);
	}

	public static void Build(int levelId, int? seed = null)
	{
		Enter(levelId, seed);
		RunUntilBuilt();
		RunUntilIntroEnds();
	}

	public static GameObject Prefab(string path)
	{
		return Resources.Load<GameObject>("Models/" + path);
	}

	static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// Adds the component and builds its inspector fields that name objects (objects, transforms,
	/// components and arrays of them, each array under a holder of its own) as children, depth
	/// levels down; a field of a component type an ancestor holds points at that ancestor. A button
	/// gets its collider, background and label.
	/// </summary>
	static Component Add(GameObject go, Type type, int depth = 1)
	{
		Component c = go.GetComponent(type) ?? go.AddComponent(type);
		foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (!f.IsDefined(typeof(HideInInspector)) && f.GetValue(c) is null or Array { Length: 0 } && Make(f.FieldType, f.Name, go.transform, depth) is object made)
				f.SetValue(c, made);
		if (c is ButtonHandler)
		{
			go.AddComponent<BoxCollider>();
			go.AddComponent<ButtonControl>();
			go.AddComponent<UIImageButton>().target = Child("Background", go.transform).AddComponent<UISprite>();
			Child("Label", go.transform).AddComponent<UILabel>();
		}
		return c;
	}

	static T Add<T>(GameObject go, int depth = 1) where T : Component
	{
		return (T)Add(go, typeof(T), depth);
	}

	static object Make(Type t, string name, Transform parent, int depth)
	{
		Type e = t.IsArray ? t.GetElementType() : t;
		// A button's alternative-control hint is optional; the scene's buttons go without it.
		if (e != typeof(GameObject) && e != typeof(Transform) && (!typeof(Component).IsAssignableFrom(e) || e.IsAbstract || depth <= 0 || e == typeof(ButtonAltControl)))
			return null;
		if (t.IsArray)
		{
			// The help screen has a row for each skill.
			Array array = Array.CreateInstance(e, name == "skillItems" ? Main.SkillManager.Skills.Count : 5);
			Transform holder = Child(name, parent).transform;
			for (int i = 0; i < array.Length; i++)
				array.SetValue(Make(e, name + i, holder, depth), i);
			return array;
		}
		if (t == typeof(GameObject))
			return Child(name, parent);
		if (t == typeof(Transform))
			return Child(name, parent).transform;
		for (Transform p = parent; p != null; p = p.parent)
			if (p.GetComponent(t) != null)
				return p.GetComponent(t);
		return Add(Child(name, parent), t, depth - 1);
	}

	/// <summary>A prefab with a "Model" child (its animations and skinned mesh) and the given parts.</summary>
	static GameObject Model(GameObject prefab, Type handler, params Type[] parts)
	{
		if (prefab.GetComponent<MonoHolder>() != null)
			return prefab;
		GameObject model = Child("Model", prefab.transform);
		model.tag = "Model";
		// The hit clip, which a unit's hit state waits out, is half a second; clips not added play for no time.
		model.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, prefab.name + "_hit");
		model.AddComponent<SkinnedMeshRenderer>();
		if (handler != null)
			model.AddComponent(handler);
		foreach (Type t in parts)
			Add(prefab, t);
		return prefab;
	}

	/// <summary>The model's clip of that short name (a model's clips are named after it).</summary>
	static void Clip(GameObject prefab, string clip, float length)
	{
		prefab.transform.Find("Model").GetComponent<Animation>().AddClip(new AnimationClip { length = length }, prefab.name + "_" + clip);
	}

	/// <summary>
	/// A unit: the player's parts with Player, or a monster's (on the monsters' layer) with own; an
	/// own behaviour, attacker or animation handler takes the generic one's place, and a flight
	/// (FleeingObject) the panic's: EnemyBehaviour is written for one of the two.
	/// </summary>
	public static GameObject Unit(GameObject prefab, params Type[] own)
	{
		bool player = own.Contains(typeof(Player));
		if (!player)
			prefab.layer = LayerMask.NameToLayer("Enemys");
		Type[] parts = player
			? new[] { typeof(PlayerMovingObject), typeof(DwarfAttackingObject), typeof(PlayerAttackable), typeof(PlayerAnimatedObject), typeof(CollectingObject), typeof(PlayerBehaviour), typeof(PlayerSpells), typeof(PlayerEmblemEffects), typeof(ComboCounter), typeof(PlayerBloodEffects) }
			: new[] { typeof(MovingObject), typeof(AnimatedObject), typeof(FollowBehaviour), typeof(EnemyBehaviour), typeof(Attackable), typeof(AttackingObjectMelee), typeof(PanicalObject) };
		Type[] slots = { typeof(EnemyBehaviour), typeof(AttackingObject), typeof(RunAwayBehaviour) };
		parts = parts.Where(p => !own.Any(o => o != p && slots.Any(s => s.IsAssignableFrom(p) && s.IsAssignableFrom(o)))).ToArray();
		Type handler = own.FirstOrDefault(o => o.IsSubclassOf(typeof(AnimationHandler))) ?? (player ? typeof(PlayerAnimationHandler) : typeof(AnimationHandler));
		return Model(prefab, handler,
			new[] { typeof(CharacterController), typeof(MonoHolder), typeof(InteractiveObject) }.Concat(parts).Append(typeof(BuffableObject)).Concat(own.Except(new[] { handler })).ToArray());
	}

	/// <summary>
	/// The monster kinds of the levels whose code names parts of their own, by prefab name: the
	/// behaviour, attacker and model's animation handler in the generic ones' place, further parts,
	/// the class of a thrower's or caster's projectile, and what the prefab holds besides. A kind
	/// not here is a generic mob. (The troll hut and the Dark Mage's claws are built on their own.)
	/// </summary>
	static readonly Dictionary<string, (Type[] Parts, Action<GameObject> Holds)> Kinds = new()
	{
		// The troll hut's mobs (LevelAbstract.houseSpawns), which its MobSpawner spawns.
		["Troll"] = (new[] { typeof(Spawnable) }, null),
		["TrollShaman"] = (new[] { typeof(TrollShamanBehaviour) }, null),
		["TrollDruid"] = (new[] { typeof(TrollDruidBehaviour) }, null),
		// The birth clip it stands in until it hatches, a second long.
		["OgerSlave"] = (new[] { typeof(OgreSlaveBehaviour) }, slave => Clip(slave, "birth", 1f)),
		// The particles it plays once enraged.
		["SatyrRager"] = (new[] { typeof(RagerBehaviour) }, rager => Child("Rage", rager.transform).AddComponent<ParticleSystem>()),
		// Its casting emitter, which its model's clips start and stop.
		["SatyrMage"] = (new[] { typeof(MageBehaviour), typeof(MageAnimationHandler), typeof(FleeingObject), typeof(AttackingObjectRange), typeof(MageProjectile) },
			mage => mage.GetComponentInChildren<MageAnimationHandler>().emiter = mage.GetComponent<MageBehaviour>().emiter),
		["TrollAxeThrower"] = (new[] { typeof(AttackingObjectRange), typeof(AxeProjectile) }, null),
		["BanditSpear"] = (new[] { typeof(AttackingObjectRange), typeof(SpearProjectile) }, null),
		["LichCaster"] = (new[] { typeof(FleeingObject), typeof(AttackingObjectRange), typeof(LichCasterProjectile) }, null),
		["LichWizard"] = (new[] { typeof(FleeingObject), typeof(AttackingObjectRange), typeof(LichWizardProjectile) }, null),
		["MadMortar"] = (new[] { typeof(AttackingObjectRange), typeof(RocketProjectile) }, null),
		// The muzzle flash (particles and light) on its model, and an aimed shot of a second, which
		// outlasts the turn it locks after 0.2 s.
		["MadRifleman"] = (new[] { typeof(AttackingObjectRifle), typeof(RiflemanAnimationHandler), typeof(AudioHandler) }, rifleman =>
		{
			Child("Muzzle", rifleman.transform.Find("Model")).AddComponent<ParticleSystem>().gameObject.AddComponent<Light>();
			Clip(rifleman, "attack", 1f);
		}),
	};

	/// <summary>
	/// A monster of the levels with its kind's parts. An ordinary mob can be revived (MiniBossConfig
	/// keeps a mini-boss from it); a thrower, caster or rifleman stops 6 away and shoots within 8
	/// (the attackers' defaults are a melee's reach), chosen so the code runs.
	/// </summary>
	static GameObject Monster(GameObject prefab)
	{
		if (prefab.GetComponent<MonoHolder>() != null)
			return prefab;
		(Type[] parts, Action<GameObject> holds) = Kinds.GetValueOrDefault(prefab.name, (Type.EmptyTypes, null));
		Type shot = parts.FirstOrDefault(t => t.IsSubclassOf(typeof(Projectile)));
		Unit(prefab, parts.Except(new[] { shot }).Append(typeof(Enemy)).ToArray()).GetComponent<Enemy>().isRevivable = true;
		holds?.Invoke(prefab);
		AttackingObject attacker = prefab.GetComponent<AttackingObject>();
		if (attacker is not AttackingObjectMelee)
		{
			attacker.minRange = 6f;
			attacker.maxRange = 8f;
		}
		if (shot != null)
			((AttackingObjectRange)attacker).projectile = Shot(shot);
		return prefab;
	}

	/// <summary>
	/// A pooled projectile of the class: its trigger, its particles, a mage's trail, and a rocket's
	/// explosion (a pooled Explodable with its light).
	/// </summary>
	static Projectile Shot(Type type)
	{
		GameObject shot = EngineLoop.CreatePrefab(type.Name);
		shot.AddComponent<BoxCollider>().isTrigger = true;
		Child("Particles", shot.transform).AddComponent<ParticleSystem>();
		if (type == typeof(MageProjectile))
			shot.AddComponent<WeaponTrail>();
		if (type == typeof(RocketProjectile))
		{
			GameObject explosion = EngineLoop.CreatePrefab("Explosion");
			Child("Light", explosion.transform).AddComponent<Light>();
			shot.AddComponent<RocketProjectile>().explosion = Add<Explodable>(explosion).gameObject;
		}
		return (Projectile)Add(shot, type);
	}

	/// <summary>
	/// The troll hut level 5 places: a standing house that wakes as the player comes near, with a
	/// MobSpawner of the level's trolls; up to three at a time, one every two seconds, 2 to 4 tiles
	/// away, chosen so the spawner runs.
	/// </summary>
	static void TrollHut()
	{
		GameObject hut = Prefab("Units/Enemys/Trolls/TrollHut");
		MobSpawner spawner = hut.AddComponent<MobSpawner>();
		spawner.mobPrefabs = new[] { Monster(Prefab("Units/Enemys/Trolls/Troll")) };
		spawner.endlessSpawning = true;
		spawner.numOfMobsToSpawn = 3;
		spawner.spawnInterval = 2f;
		spawner.minRadius = 2f;
		spawner.rangeRadius = 4f;
		Item(hut, typeof(House), typeof(HouseBehaviour), typeof(MobSpawner));
	}

	/// <summary>
	/// The Dark Mage's claw: a spawned hazard (DarkClawBehaviour with SpawnedObject's parts) that
	/// rises through its birth clip, a second long, then spawns its objects 1.5 away every 1 to 2
	/// seconds until it is killed (it can die), chosen so the code runs.
	/// </summary>
	static GameObject DarkClaw()
	{
		GameObject claw = EngineLoop.CreatePrefab("DarkClaw");
		DarkClawBehaviour behaviour = claw.AddComponent<DarkClawBehaviour>();
		behaviour.spawnPrefab = EngineLoop.CreatePrefab("DarkClawSpawn");
		behaviour.canDie = true;
		behaviour.spawnRadius = 1.5f;
		behaviour.minDuration = 1f;
		behaviour.maxDuration = 2f;
		Item(claw, typeof(DarkClawBehaviour), typeof(SpawnedObject));
		Clip(claw, "birth", 1f);
		return claw;
	}

	/// <summary>A quest item or chest standing in the level: collider, model, attackable and its own parts.</summary>
	static GameObject Item(GameObject prefab, params Type[] own)
	{
		return Model(prefab, null, new[] { typeof(BoxCollider), typeof(MonoHolder), typeof(InteractiveObject), typeof(AnimatedObject), typeof(StandingObject), typeof(Attackable) }.Concat(own).ToArray());
	}

	static void Item(string path, params Type[] own)
	{
		Item(Prefab(path), own);
	}

	/// <summary>
	/// A hit button, pressed at its third hit. It is invincible, as a button is: with an item's
	/// life two hammer blows would kill it before it is pressed.
	/// </summary>
	static GameObject Pressable(GameObject button)
	{
		Item(button, typeof(HitButton)).GetComponent<Attackable>().invincible = true;
		return button;
	}

	/// <summary>
	/// The player (Dwarf, its hammer's trail and reach), the health and mana globes with their
	/// refills, the end chests with their quest and opening cutscene, the doors, levers, buttons
	/// and key of the quests, the boss arenas' sets, and the liquids WaterGenerator lays into the
	/// levels' hollows.
	/// </summary>
	static void BuildPrefabs()
	{
		GameObject dwarf = Prefab("Units/Player/Dwarf/Dwarf");
		if (dwarf.GetComponent<Player>() != null)
			return;
		Unit(dwarf, typeof(Player)).GetComponent<DwarfAttackingObject>().maxRange = 2f;
		Child("Hammer", dwarf.transform.Find("Model")).AddComponent<WeaponTrail>();
		Globe<CollectableLife>("HealthGlobe").lifeRefresh = 0.25f;
		Globe<CollectableMana>("ManaGlobe").manaRefresh = 0.5f;
		foreach (string chest in new[] { "BasicChest", "ChestDesert", "ChestWoods", "ChestStronghold", "ChestFrozen" })
		{
			Item("Gameitems/Chests/" + chest, typeof(ChestQuest));
			Add<CutsceneChest>(Child("Cutscene", Prefab("Gameitems/Chests/" + chest).transform));
		}
		foreach (string door in new[] { "Door/Door", "Desert/DesertGate", "Forest/ForestGate", "Iceworld/DarkGate", "Stronghold/StoneGate" })
			Item("Gameitems/Doors/" + door, typeof(Gate));
		Item("Gameitems/Doors/CloseGate", typeof(CloseGate));
		foreach (string world in new[] { "Desert", "Forest", "Stronghold" })
		{
			Item("Gameitems/Misc/Switch" + world, typeof(HitLever));
			Pressable(Prefab("Gameitems/Misc/Button" + world));
		}
		GameObject key = Child("Key", Prefab("Gameitems/Keys/KeySilver").transform);
		key.AddComponent<MeshRenderer>();
		key.AddComponent<BoxCollider>().isTrigger = true;
		Add<CollectableKey>(key);
		FountainSet();
		// The cage with the Ogre Lord's quest, its three pairs of hit buttons and the elder dwarf's outro.
		GameObject cage = Prefab("Doodads/Deco/Stronghold/Cage/CageSet");
		cage.AddComponent<CutsceneActIII_Outro>();
		// A pair for each gate behind the front gate, in a row before the cage 3 apart, so that a
		// hammer blow reaches one at a time; chosen so the code runs.
		for (int i = 0; i < 6; i++)
			Pressable(Child("Button" + i, cage.transform)).transform.localPosition = new Vector3(i * 3f - 7.5f, 0f, -6f);
		Add<OgerLordQuest>(cage);
		foreach (string liquid in new[] { "Doodads/Deco/Forest/Water", "Doodads/Deco/Stronghold/Lava" })
		{
			Prefab(liquid).AddComponent<MeshFilter>();
			Prefab(liquid).AddComponent<MeshRenderer>();
			Add<WaterArea>(Prefab(liquid));
		}
		DarkMageTower();
		TrollHut();
		Bosses();
		Emblems();
		Props();
	}

	/// <summary>
	/// The breakable props the levels place (the desert's vase and barrel sets, each a
	/// DestructableSet of two, and the single vases, urns, barrels, rocks and needles), the gold
	/// burst they and the enemies drop, the secret key one of them hides and the desert castle's
	/// spike traps.
	/// </summary>
	static void Props()
	{
		foreach (string set in new[] { "Deco/Desert/Vases/VaseSet1", "Deco/Desert/Vases/VaseSet2", "Deco/Desert/Vases/VaseSet3", "Deco/Desert/Vases/VaseSet4", "Destructibles/Barrel/BarrelSet1", "Destructibles/Barrel/BarrelSet2" })
		{
			GameObject prefab = Prefab("Doodads/" + set);
			prefab.AddComponent<DestructableSet>();
			// Named as the achievements count them: vase, barrel.
			for (int i = 0; i < 2; i++)
				Breakable(Child(prefab.name.Remove(prefab.name.IndexOf("Set")) + i, prefab.transform)).transform.localPosition = new Vector3(i, 0f, 0f);
		}
		foreach (string single in new[] { "Desert/Rocks/DestrRock", "Forest/Rocks/DestrRock", "Stronghold/Rocks/DestrRock", "Iceworld/Needles/DestrNeedle", "Iceworld/Urns/Urn", "Forest/Vases/Vase", "Stronghold/Vases/Vase", "Iceworld/Vases/Vase" })
			for (int n = 1; n <= (single.EndsWith("Vase") ? 4 : 3); n++)
				Breakable(Prefab("Doodads/Deco/" + single + n));
		Breakable(Prefab("Doodads/Destructibles/Barrel/Barrel"));
		// Five coins fly from the burst (CoinSpawner's default).
		Prefab("Gameitems/GoldRunes/CoinSpawner").AddComponent<CoinSpawner>().coinObject = EngineLoop.CreatePrefab("Coin");
		GameObject key = Child("Key", Prefab("Gameitems/Keys/KeySecret").transform);
		key.AddComponent<MeshRenderer>();
		key.AddComponent<BoxCollider>().isTrigger = true;
		Child("Sparkle", key.transform).AddComponent<ParticleSystem>();
		Add<CollectableSecretKey>(key);
		// Which of the traps cycles on its own the prefabs would tell; here the single one does.
		foreach (string trap in new[] { "SpikeTrapSet1", "SpikeTrapSet2", "SpikeTrap4" })
		{
			GameObject prefab = Prefab("Doodads/Deco/Desert/Ruins/" + trap);
			prefab.AddComponent<AudioHandler>();
			Child("Spikes", prefab.transform).AddComponent<Animation>();
			GameObject sensor = Child("Sensor", prefab.transform);
			sensor.AddComponent<BoxCollider>().isTrigger = true;
			sensor.AddComponent<SensorForAttackables>();
			// A third of the default damage, so the player lives through a few.
			((SpikeTrap)prefab.AddComponent(trap == "SpikeTrap4" ? typeof(SpikeTrapAutomatic) : typeof(SpikeTrap))).damage = 100f;
		}
	}

	/// <summary>
	/// The fountain set of level 7: its quest (the fountain must be repaired) with the fountain's
	/// model, two thorns each guarding a pole that grows a health globe, and its water, the quest's
	/// collider: the FOUNTAIN quest item with the lamp, inactive until the repair; and the act II
	/// boss's intro and outro. Chosen so the code runs: the poles stand 3 to each side of the
	/// fountain and 3 before it, each thorn 1 before its pole, and the water's quest item sits
	/// under a holder of its own, which its pickup removes.
	/// </summary>
	static void FountainSet()
	{
		GameObject fountain = Prefab("Doodads/Deco/Forest/Fountain/FountainSet");
		fountain.AddComponent<CutsceneActII_Outro>();
		Add<CutsceneActII_Intro>(fountain);
		FountainQuest quest = fountain.AddComponent<FountainQuest>();
		quest.fountainModel = Child("Model", fountain.transform).AddComponent<MeshRenderer>();
		quest.fountainThorns = new Attackable[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject pole = Child("Pole" + i, fountain.transform);
			pole.transform.localPosition = new Vector3(i * 6f - 3f, 0f, -3f);
			pole.AddComponent<FountainPole>().lifePrefab = Prefab(DropManager.healthDropPrefabPath);
			Add<FountainPole>(pole);
			GameObject thorns = Child("Thorns" + i, pole.transform);
			thorns.transform.localPosition = new Vector3(0f, 0f, -1f);
			Item(thorns, typeof(ThornsBehaviour), typeof(Thorns)).GetComponent<Thorns>().fountainPole = pole.GetComponent<FountainPole>();
			quest.fountainThorns[i] = thorns.GetComponent<Attackable>();
		}
		quest.questCollider = Child("QuestItem", Child("Water", fountain.transform).transform);
		quest.questCollider.AddComponent<BoxCollider>().isTrigger = true;
		quest.questCollider.AddComponent<Light>();
		Add<CollectableQuestItem>(quest.questCollider).questType = CollectableQuestItem.QuestType.FOUNTAIN;
		quest.questCollider.SetActive(false);
	}

	/// <summary>A breakable prop: a standing attackable with a body, its break clip and its three models.</summary>
	static GameObject Breakable(GameObject prop)
	{
		return Item(prop, typeof(Rigidbody), typeof(Animation), typeof(Destructable));
	}

	/// <summary>
	/// The act IV tower with the fight's set: the boss's marker, the intro, the quest with the
	/// player's marker, two spawn phases of two claws and the wyrm, and the wyrm's and the
	/// salvation's scenes (two dwarfs). The Dark Mage: a boss unit with his laser, shield, claws and
	/// the rune fragment he drops.
	/// </summary>
	static void DarkMageTower()
	{
		GameObject tower = Prefab("Doodads/Deco/Iceworld/Boss/BossLevelTower");
		Child("BossMarker", tower.transform).transform.localPosition = new Vector3(0f, 0f, 6f);
		Child("Intro", tower.transform).AddComponent<CutsceneActIV_Intro>();
		GameObject quest = Child("Quest", tower.transform);
		quest.AddComponent<AudioHandler>();
		Child("PlayerMarker", quest.transform).transform.localPosition = new Vector3(0f, 0f, -6f);
		DarkMageQuest darkMageQuest = quest.AddComponent<DarkMageQuest>();
		darkMageQuest.phases = Enumerable.Range(0, 2).Select(p => new SpawnPhase { spawnPoints = Enumerable.Range(0, 2).Select(i => Child("Claw" + p + i, quest.transform).transform).ToList() }).ToList();
		darkMageQuest.darkWyrmPrefab = Unit(EngineLoop.CreatePrefab("DarkWyrm"), typeof(Enemy));
		darkMageQuest.transformationEffectsPrefab = EngineLoop.CreatePrefab("TransformationFX");
		Add<CutsceneActIV_SpawnWyrm>(Child("SpawnWyrm", tower.transform)).gameObject.AddComponent<Animation>();
		GameObject salvation = Child("Salvation", tower.transform);
		salvation.AddComponent<Animation>();
		salvation.AddComponent<CutsceneActIV_Salvation>().dwarfs = Enumerable.Range(0, 2).Select(i =>
		{
			GameObject dwarf = Child("Dwarf" + i, salvation.transform);
			dwarf.AddComponent<Animation>().AddClip(new AnimationClip { length = 1f }, "Dwarf_salvation");
			return Add<DarkMageDwarf>(dwarf);
		}).ToArray();
		Add<CutsceneActIV_Salvation>(salvation);

		GameObject mage = Prefab("Units/Enemys/BossDarkMage/DarkMage");
		mage.layer = LayerMask.NameToLayer("Enemys");
		BossDarkMageBehaviour behaviour = mage.AddComponent<BossDarkMageBehaviour>();
		behaviour.clawPrefab = DarkClaw();
		CollectableQuestItem rune = Drop<CollectableQuestItem>("RuneFragment");
		rune.questType = CollectableQuestItem.QuestType.RUNE;
		behaviour.droppingObject = rune.transform.parent.gameObject;
		// The laser's beam, switched on with it, hurts through its buff area.
		Laser laser = mage.AddComponent<Laser>();
		laser.laserTransform = Child("Laser", mage.transform).transform;
		laser.laserTransformHeightRotation = Child("Height", laser.laserTransform).transform;
		GameObject beam = Child("Beam", laser.laserTransformHeightRotation);
		beam.AddComponent<BoxCollider>().isTrigger = true;
		beam.AddComponent<BuffableObject>();
		laser.buffArea = beam.AddComponent<BuffArea>();
		// The nova: a ring of flames carrying the buff the mage sets.
		GameObject nova = Prefab("Units/Enemys/BossDarkMage/DarkMage_Circle_Projectile");
		nova.AddComponent<BoxCollider>().isTrigger = true;
		nova.AddComponent<CircleSpawnProjectile>().spawnedObject = EngineLoop.CreatePrefab("NovaFlame");
		nova.GetComponent<CircleSpawnProjectile>().spawnedObject.AddComponent<BuffableObject>();
		// The shield's buff is a child of its own: the behaviour's fields are built before the
		// mage holds a BuffableObject.
		Model(mage, typeof(DarkMageAnimationHandler), typeof(CharacterController), typeof(MonoHolder), typeof(InteractiveObject), typeof(MovingObject), typeof(AnimatedObject),
			typeof(FollowBehaviour), typeof(BossDarkMageBehaviour), typeof(BossDarkMageAttackable), typeof(BossDarkMageAttackingObject), typeof(Laser), typeof(AudioHandler), typeof(BuffableObject), typeof(Enemy));
		mage.GetComponent<Enemy>().isBoss = true;
		// Only his spawn phases end him, not the hammer's damage.
		mage.GetComponent<Attackable>().invincible = true;
	}

	/// <summary>
	/// The emblems' pickups and what their strikes and ultimates spawn: the fire wall laying burning
	/// ground, the inferno's ring of flames, the frost nova's ring of frost, the death breath, and
	/// the burst a frozen unit leaves.
	/// </summary>
	static void Emblems()
	{
		Emblem("Fire", BuffType.FireWeapon, BuffType.FireDot);
		Emblem("Ice", BuffType.IceWeapon1, BuffType.Frost);
		Emblem("Vampire", BuffType.VampireWeapon, BuffType.Vampire);
		Projectile("FireWall").AddComponent<LineSpawnProjectile>().spawnedObject = Ground("FirePatch", BuffType.FireWall);
		Projectile("FireUltimate").AddComponent<CircleSpawnProjectile>().spawnedObject = Ground("InfernoFlame", BuffType.FireWall);
		Projectile("IceUltimate").AddComponent<CircleSpawnProjectile>().spawnedObject = Ground("FrostShard", BuffType.Frost);
		Projectile("VampireBreath").AddComponent<MultiSpawnProjectile>().spawnedObject = Ground("DeathBreath", BuffType.Vampire);
		Prefab("Units/Enemys/BurstingUnit/BurstingUnit").AddComponent<Bursting>();
	}

	/// <summary>
	/// An emblem's pickup with the sound the slot stops when it is used up. Its weapon buff, given
	/// on use, hands the player the second buff, given by his melee hits; chosen so the code runs:
	/// 3 s (the code sets the frost's and the infection's times), 30 life taken a tick a second.
	/// </summary>
	static void Emblem(string name, BuffType weapon, BuffType hit)
	{
		GameObject pickup = Child("Emblem", Prefab("Gameitems/PowerUps/EmblemOf" + name).transform);
		pickup.AddComponent<BoxCollider>().isTrigger = true;
		pickup.AddComponent<AudioHandler>();
		pickup.AddComponent<BuffableObject>().sourceBuffs.AddRange(new[]
		{
			new SourceBuff { triggerType = SourceBuff.BuffTriggerType.TriggerOnUse, type = weapon, isTransportBuff = true, transportBuffIndex = 1 },
			new SourceBuff { triggerType = SourceBuff.BuffTriggerType.TriggerOnMeleeAttack, type = hit, value = 30f, tickInterval = 1f, maxLifeTime = 3f },
		});
		CollectableBuff buff = pickup.AddComponent<CollectableBuff>();
		buff.xmlPopupName = "emblem" + name;
		buff.storeInInventory = true;
	}

	/// <summary>A spell's projectile: its collider, switched with it.</summary>
	static GameObject Projectile(string name)
	{
		GameObject projectile = Prefab("Gameitems/PowerUps/EmblemOf" + name + "_Projectile");
		projectile.AddComponent<BoxCollider>().isTrigger = true;
		return projectile;
	}

	/// <summary>
	/// What a spell's projectile spawns: ground that, for 2 s unless the projectile sets it, gives
	/// the units within 1.5 its buff, renewed each frame they stay. Chosen so the code runs: the
	/// buff is continuous, so it takes its 30 life over 6 s while renewed, and the mask holds the
	/// enemies' layer alone (the breath starts a step ahead: it would infect the player, and the
	/// execution kill him).
	/// </summary>
	static GameObject Ground(string name, BuffType type)
	{
		GameObject ground = EngineLoop.CreatePrefab(name);
		ground.AddComponent<BuffableObject>().sourceBuffs.Add(new SourceBuff { triggerType = SourceBuff.BuffTriggerType.TriggerOnRange, type = type, areaRange = 1.5f, value = 30f, maxLifeTime = 6f, isContinuous = true, layerMask = new LayerMask { value = 1 << LayerMask.NameToLayer("Enemys") } });
		ground.AddComponent<GroundEffect>().maxLifeTime = 2f;
		return ground;
	}

	/// <summary>
	/// The act I–III end bosses with their own parts: the act I hall with the boss's marker and
	/// greeting, the act III greeting in the cage set (act II's sits in the fountain set); the
	/// shaman, the satyr and the Ogre Lord, each with its behaviour, attacker, footsteps, greeting,
	/// summoning and death clips; the two that summon call up the act's trolls and satyrs; the
	/// shaman throws homing shots and drops the stone letter, the Ogre Lord drops the cage key.
	/// </summary>
	static void Bosses()
	{
		GameObject hall = Prefab("Doodads/Deco/Desert/BossLevelHall");
		Child("BossMarker", hall.transform).transform.localPosition = new Vector3(0f, 0f, 6f);
		Add<CutsceneActI_Intro>(hall);
		Add<CutsceneActIII_Intro>(Prefab("Doodads/Deco/Stronghold/Cage/CageSet"));

		BossBehaviour shaman = Prefab("Units/Enemys/Bosses/BossShaman").AddComponent<BossBehaviour>();
		CollectableQuestItem letter = Drop<CollectableQuestItem>("StoneLetter");
		letter.questType = CollectableQuestItem.QuestType.STONELETTER;
		shaman.droppingObject = letter.transform.parent.gameObject;
		BossShamanAttackingObject staff = shaman.gameObject.AddComponent<BossShamanAttackingObject>();
		staff.projectile = Shot(typeof(ShamanBossProjectile));
		// He throws his shots (of 30 damage) from 3 to 8 away, beyond his melee reach.
		staff.minRange = 3f;
		staff.maxRange = 8f;
		staff.projectileDamage = 30;
		Boss(shaman, "Trolls/Troll", typeof(BossShamanAttackingObject));

		Boss(Prefab("Units/Enemys/Bosses/SatyrBoss").AddComponent<BossSatyrBehaviour>(), "Satyrs/SatyrClawfighter", typeof(BossAttackingObject), typeof(BossSatyrAttackingObject));

		BossOgerLordBehaviour ogre = Prefab("Units/Enemys/Bosses/OgerLord").AddComponent<BossOgerLordBehaviour>();
		ogre.keyPrefab = Drop<Collectable>("CageKey").transform.parent.gameObject;
		// His ranged phase throws rocks of 30 damage; nothing names his rock's class, so it flies
		// in the thrown arc of the axe.
		BossOgerLordAttackingObject club = ogre.gameObject.AddComponent<BossOgerLordAttackingObject>();
		club.projectile = Shot(typeof(AxeProjectile));
		club.projectileDamage = 30;
		Boss(ogre, null, typeof(BossOgerLordAttackingObject));
	}

	/// <summary>
	/// A boss: a unit with the behaviour, its attacker and, when it summons, a mob spawner of the
	/// act's monster. Its fight, melee and summon durations keep their defaults; its clips last
	/// long enough to be seen through: the greeting 2 s (the intro ends a second before it), the
	/// death 1 s. It keeps its scripts at death, as its behaviour throws the drop when the death
	/// clip has played. The spawner calls up two minions, one a second, on free tiles within 8 of
	/// the boss (the fountain leaves none nearer the satyr).
	/// </summary>
	static void Boss(EnemyBehaviour behaviour, string minion, params Type[] attacker)
	{
		GameObject boss = behaviour.gameObject;
		boss.layer = LayerMask.NameToLayer("Enemys");
		Type[] spawner = minion == null ? new Type[0] : new[] { typeof(MobSpawner) };
		Model(boss, typeof(AnimationHandler), new[] { typeof(CharacterController), typeof(MonoHolder), typeof(InteractiveObject), typeof(BossMovingObject), typeof(AnimatedObject),
			typeof(FollowBehaviour), behaviour.GetType(), typeof(Attackable) }.Concat(attacker).Concat(spawner).Append(typeof(BuffableObject)).Append(typeof(Enemy)).ToArray());
		foreach (string clip in new[] { "hello", "summoning", "death" })
			Clip(boss, clip, clip == "hello" ? 2f : 1f);
		Enemy enemy = boss.GetComponent<Enemy>();
		enemy.isBoss = true;
		enemy.removeScriptsOnDead = false;
		if (minion == null)
			return;
		MobSpawner mobs = boss.GetComponent<MobSpawner>();
		mobs.mobPrefabs = new[] { Add(Monster(Prefab("Units/Enemys/" + minion)), typeof(Spawnable)).gameObject };
		mobs.numOfMobsToSpawn = 2;
		mobs.spawnInterval = 1f;
		mobs.rangeRadius = 8f;
		// The boss's handler gives each minion a 60 % chance of a health globe in its ItemContainer, so they drop.
		mobs.disableMobsDroppingObjects = false;
	}

	/// <summary>A boss's drop: a prefab whose child, thrown to the player, is the pickup.</summary>
	static T Drop<T>(string name) where T : Collectable
	{
		GameObject drop = Child("Drop", EngineLoop.CreatePrefab(name).transform);
		drop.AddComponent<BoxCollider>().isTrigger = true;
		drop.AddComponent<DroppingObject>();
		return Add<T>(drop);
	}

	/// <summary>A drop whose pickup is its child (a pickup removes its parent).</summary>
	static T Globe<T>(string name) where T : Component
	{
		GameObject globe = Child("Globe", Prefab("Gameitems/HealthItems/" + name).transform);
		globe.AddComponent<BoxCollider>().isTrigger = true;
		return Add<T>(globe);
	}

	/// <summary>
	/// The loading screen, the Game object (with the camera holder and its camera), then the UI
	/// root with the in-game overlay (its HUD tweened in and out, the pause window's windows beside
	/// it, shown when opened) and the life bars.
	/// </summary>
	static void BuildScene()
	{
		GameObject loading = new GameObject("LoadingScreen");
		loading.AddComponent<UIPanel>();
		Add<LoadingScreen>(loading).loadingBar.transform.localScale = new Vector3(400, 20, 1);

		GameObject game = new GameObject("Game");
		game.SetActive(false);
		GameObject holder = Child("CameraHolder", game.transform);
		Add<GameplayCam>(holder);
		GameObject camera = Child("Main Camera", Child("Distance", holder.transform).transform);
		camera.tag = "MainCamera";
		// It looks down on the level.
		camera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraShaker>();
		foreach (Type t in new[] { typeof(AssetLibrary), typeof(ControlManager), typeof(AudioHandler), typeof(DebugGame), typeof(Game) })
			game.AddComponent(t);
		game.SetActive(true);

		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIRoot>();
		root.AddComponent<UIPanel>();
		GameObject gui = Child("IngameGui", root.transform);
		gui.SetActive(false);
		IngameGui ingameGui = Add<IngameGui>(gui, 4);
		Sticks(ingameGui);
		foreach (Component c in new Component[] { ingameGui.pauseButton, ingameGui.playerHealthBar, ingameGui.comboDisplay, ingameGui.compassContainer, ingameGui.actionButton1, ingameGui.actionButton2, ingameGui.actionButton3, ingameGui.spellDisplay })
		{
			c.gameObject.AddComponent<UIAnchor>();
			c.gameObject.AddComponent<ButtonTweener>();
		}
		foreach (HitOutline outline in gui.GetComponentsInChildren<HitOutline>(true))
			outline.gameObject.AddComponent<UISprite>();
		foreach (TextPopup popup in new[] { ingameGui.popupDamage, ingameGui.popupGold, ingameGui.popupRunes, ingameGui.popupPowerUp })
			Child("Label", popup.transform).AddComponent<UILabel>();
		Child("Needle", ingameGui.compassContainer).AddComponent<UISprite>().gameObject.AddComponent<Compass>();
		PauseWin pause = ingameGui.pauseWin;
		foreach (Component window in new Component[] { pause, pause.helpScreen, pause.optionsScreen, pause.quitDialogue })
		{
			window.transform.parent = gui.transform;
			window.gameObject.SetActive(false);
		}
		ingameGui.gameOverScreen.SetActive(false);
		gui.SetActive(true);
		GameObject lifebar = EngineLoop.CreatePrefab("Lifebar");
		Add<LifebarItem>(lifebar);
		Child("Lifebars", root.transform).AddComponent<LifebarManager>().lifebarPrefab = lifebar;
	}

	/// <summary>
	/// The UI camera, through which the toolkit reads touches (a pixel a unit of the UI root's
	/// plane, which it faces), and the overlay's two sticks in place of blank ones: each a touch
	/// area (the UICircleButton with its collider) holding the tip, and the background; the fixed
	/// one's area and background are tweened in and out with the HUD.
	/// </summary>
	static void Sticks(IngameGui gui)
	{
		GameObject uiCamera = Child("Camera", gui.transform.parent);
		uiCamera.transform.localPosition = new Vector3(0f, 0f, -100f);
		uiCamera.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
		uiCamera.AddComponent<UICamera>();
		UnityEngine.Object.DestroyImmediate(gui.joystickFixed.gameObject);
		UnityEngine.Object.DestroyImmediate(gui.joystickDetached.gameObject);
		gui.joystickFixed = Stick<JoystickFixed>(gui.transform);
		gui.joystickDetached = Stick<JoystickDetached>(gui.transform);
		foreach (Component part in new Component[] { gui.joystickFixed.joystick, gui.joystickFixed.joystickBG })
		{
			part.gameObject.AddComponent<UIAnchor>();
			part.gameObject.AddComponent<ButtonTweener>();
		}
	}

	static T Stick<T>(Transform parent) where T : Joystick
	{
		T stick = Add<T>(Child(typeof(T).Name, parent), 2);
		stick.joystick.gameObject.AddComponent<BoxCollider>();
		stick.joystick.joystickTip.gameObject.AddComponent<UISprite>();
		return stick;
	}
}

/// <summary>
/// The player's part in a level: the small arena with its troll, the on-screen buttons, and the
/// hammer's hits.
/// </summary>
static class Play
{
	public static GameObject Troll;

	/// <summary>
	/// The prologue's second level, which the code builds as the small arena with one troll, built
	/// and started; the troll's prefab is set up first.
	/// </summary>
	public static Player Level(Action<GameObject> troll = null)
	{
		Troll = GameScene.Unit(GameScene.Prefab("Units/Enemys/Trolls/Troll"), typeof(Enemy));
		troll?.Invoke(Troll);
		GameScene.Build(1, 7);
		return Game.UnitManager.Player;
	}

	/// <summary>A troll spawned in front of the player, as the spawners do.</summary>
	public static Enemy TrollAhead(Player player, float distance = 1f)
	{
		Enemy troll = Game.UnitManager.SpawnEnemy(Troll, player.transform.position + new Vector3(0f, 0f, distance));
		EngineLoop.RunFrames(2);
		return troll;
	}

	public static void Press(ButtonHandler button, int frames = 1)
	{
		UICamera.Notify(button.gameObject, "OnPress", true);
		EngineLoop.RunFrames(frames);
		UICamera.Notify(button.gameObject, "OnPress", false);
		EngineLoop.RunFrames(1);
	}

	/// <summary>The engine's trigger when the player walks into the pickup.</summary>
	public static void WalkInto(Player player, GameObject drop)
	{
		player.SendMessage("OnTriggerEnter", drop.GetComponentInChildren<Collider>());
		EngineLoop.RunFrames(1);
	}

	/// <summary>The hit moment of the attack clip playing: its animation event (the clips are art, not here).</summary>
	public static void Strike(Component unit)
	{
		unit.GetComponent<InteractiveObject>().Model.gameObject.SendMessage("attackHandler");
		EngineLoop.RunFrames(1);
	}

	/// <summary>
	/// The player steps up to the target (no physics: the position is set), which is then straight
	/// ahead, and hammers it (the attack button, then the clip's hit) until it is done, at most five
	/// blows.
	/// </summary>
	public static void Hammer(Player player, Component target, Func<bool> done)
	{
		Vector3 look = player.GetComponent<MovingObject>().LookDirection;
		look.y = 0f;
		player.transform.position = target.transform.position - look.normalized * 1.2f;
		EngineLoop.RunFrames(2);
		for (int i = 0; i < 5 && !done(); i++)
		{
			Press(Game.IngameGui.actionButton1);
			Strike(player);
			EngineLoop.RunFrames(12);
		}
		Assert.True(done());
	}

	/// <summary>Frames until done, at most the given number; then done must hold.</summary>
	public static void RunUntil(Func<bool> done, int frames = 1500)
	{
		for (int i = 0; i < frames && !done(); i++)
			EngineLoop.RunFrames(1);
		Assert.True(done());
	}

	public static string Combo(Player player)
	{
		return player.GetComponent<PlayerAttackingObject>().CurComboState.Name;
	}

	public static ActionState State(Enemy enemy)
	{
		return enemy.Components.interactiveObject.CurrentAction;
	}
}
