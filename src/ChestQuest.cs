/*
 * Guards a loot chest that cannot be destroyed by ordinary damage. A hit opens it only after
 * KeeperDefeated has been called and no enemy is within 12 units; otherwise the hit shows a hint
 * message. Once the keeper is dead, a coroutine checks the area every second and plays the
 * sparkles only while it is clear. Opening the chest hands off to the level manager and runs a
 * short particle burst.
 */
using UnityEngine;
using System.Collections;

public class ChestQuest : MonoBehaviour {
	
	public ParticleSystem sparkles;

	private MonoHolder monoHolder;
	private string messageChestKeeper;
	private string messageEnemies;
	private string messageLootChest;
	private bool chestkeeperDead;
	
	/// <summary>
	/// Texts come from the ingameGui/notifications/chest node. The chest is made invincible, so
	/// hits only drive the quest logic and never kill it.
	/// </summary>
	public void Start() {
		Main.XPath.Reset();
		Main.XPath.GoToNext("ingameGui", "notifications", "chest");
		messageChestKeeper = Main.XPath.GetLang("defeatChestkeepers");
		messageEnemies = Main.XPath.GetLang("defeatEnemies");
		messageLootChest = Main.XPath.GetLang("lootChest");

		monoHolder = GetComponent<MonoHolder>();
		monoHolder.attackable.OnHit += HandleChestGotHit;
		monoHolder.attackable.invincible = true;
		sparkles.Stop();

		GetComponent<Attackable>().lowPriority = true;
	}

	public void KeeperDefeated () {
		chestkeeperDead = true;
		Game.IngameGui.notificationManager.ShowMessage(messageLootChest, string.Empty);
		StartCoroutine(CheckChestDefeated());
	}

	/// <summary>
	/// Loops for the object's lifetime. Each second it rechecks the 12-unit radius and switches the
	/// sparkles on or off to match.
	/// </summary>
	IEnumerator CheckChestDefeated() {
		while (true) {
			if (NoChestkeepersInRadius()) {
				sparkles.Play();
			} else {
				sparkles.Stop();
			}
			yield return new WaitForSeconds(1f);
		}
	}

	bool NoChestkeepersInRadius () {
		return Game.UnitManager.getAllEnemiesInArea(gameObject, 12).Count == 0;
	}
	
	/// <summary>
	/// The keeper-dead flag is checked before the radius. Hitting the chest before the keeper falls
	/// always shows the keeper message, even if no enemies are nearby.
	/// </summary>
	void HandleChestGotHit () {
		if (chestkeeperDead && NoChestkeepersInRadius()) {
			// Chest wird geöffnet, Quest abgeschlossen!

			Game.LevelManager.OpenChest();
			monoHolder.attackable.die(false);

			StartCoroutine(OpenFX());
		}
		else if (chestkeeperDead) {
			// There are more enemies nearby.
			Game.IngameGui.notificationManager.ShowMessage(messageEnemies, string.Empty);
		} else {
			Game.IngameGui.notificationManager.ShowMessage(messageChestKeeper, string.Empty);
		}
	}
	

	/// <summary>
	/// Speeds up the particles and removes their vertical drift, then stops emission 0.3 s later so
	/// the burst dies out.
	/// </summary>
	IEnumerator OpenFX() {
		sparkles.startSpeed = 7;
		ParticleSystem.EmissionModule em = sparkles.emission;
		ParticleSystem.VelocityOverLifetimeModule ev = sparkles.velocityOverLifetime;
		ev.y = new ParticleSystem.MinMaxCurve(0);
		yield return new WaitForSeconds(0.3f);
		em.enabled = false;
	}


}
