using UnityEngine;
using Xunit;

/// <summary>
/// An emblem picked up fills the spell slot, discovers its skills, and the spell button gives
/// its weapon buff for the skill's time.
/// </summary>
public class SpellTests : EngineTest
{
	[Fact]
	public void EmblemFillsTheSlotAndTheSpellButtonGivesItsBuffForItsTime()
	{
		Boot();
		Player player = Play.Level();
		GameObject prefab = GameScene.Prefab("Gameitems/PowerUps/EmblemOfFire");
		Skill fire = Main.SkillManager.GetSkill("fire_effect");
		Assert.False(fire.Discovered);
		BuffableObject buffs = player.GetComponent<BuffableObject>();
		EmblemManager slot = Game.IngameGui.spellDisplay;
		GameObject emblem = Game.DropManager.DropOjectAtWithOffset(prefab, player.gameObject, 1f);
		Frames(1);

		Play.WalkInto(player, emblem);
		Assert.True(fire.Discovered);
		Assert.True(Main.SkillManager.GetSkill("fire_ultimate").Discovered);
		Assert.Equal(fire.Name, Game.IngameGui.notificationManager.headline.text);
		Assert.False(emblem.transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(fire.HUDIcon, slot.slotSprite.spriteName);
		Assert.False(buffs.HasBuffType(BuffType.FireWeapon));

		Play.Press(Game.IngameGui.actionButton3);
		Assert.True(buffs.HasBuffType(BuffType.FireWeapon));
		Assert.Equal("buttonEmblem_fire", Game.IngameGui.actionButton1.GetComponent<UIImageButton>().target.spriteName);
		// Without the ultimate learned, the button does nothing while the emblem is active
		Play.Press(Game.IngameGui.actionButton3);
		Assert.True(buffs.HasBuffType(BuffType.FireWeapon));

		// Unupgraded, the buff lasts the skills' base duration
		Frames((int)(Props.SKILL_BASE_DURATION * 30) + 15);
		Assert.False(buffs.HasBuffType(BuffType.FireWeapon));
		Assert.False(slot.slotSprite.enabled);
		Assert.Equal("buttonAttack", Game.IngameGui.actionButton1.GetComponent<UIImageButton>().target.spriteName);
		Assert.DoesNotContain("Exception", Log);
	}
}
