/*
 * Caches the player's animation states by clip name when StartUnit runs and exposes them as
 * read-only properties. Setting the attack speed also sets the playback speed of the basic attack
 * clips. Every property returns null until StartUnit has run.
 */
using UnityEngine;

public class PlayerAnimatedObject : AnimatedObject
{
	private AnimationState stand;
	private AnimationState attack1;
	private AnimationState combo_1A;
	private AnimationState combo_2A;
	private AnimationState combo_2B;
	private AnimationState combo_2C;
	private AnimationState combo_3B;
	private AnimationState combo_3C;
	private AnimationState dash;
	private AnimationState dashCombo1;
	private AnimationState rampage;

	private string comboStateName;

	public AnimationState Stand
	{
		get
		{
			return this.stand;
		}
	}

	public AnimationState Attack1
	{
		get
		{
			return this.attack1;
		}
	}

	public AnimationState Combo_1A
	{
		get
		{
			return this.combo_1A;
		}
	}

	public AnimationState Combo_2A
	{
		get
		{
			return this.combo_2A;
		}
	}

	public AnimationState Combo_2B
	{
		get
		{
			return this.combo_2B;
		}
	}

	public AnimationState Combo_2C
	{
		get
		{
			return this.combo_2C;
		}
	}

	public AnimationState Combo_3B
	{
		get
		{
			return this.combo_3B;
		}
	}

	public AnimationState Combo_3C
	{
		get
		{
			return this.combo_3C;
		}
	}

	public AnimationState Dash
	{
		get
		{
			return this.dash;
		}
	}

	public AnimationState DashCombo1
	{
		get
		{
			return this.dashCombo1;
		}
	}

	public AnimationState Rampage
	{
		get
		{
			return this.rampage;
		}
	}

	public override float AttackAnimationSpeed
	{
		get
		{
			return base.AttackAnimationSpeed;
		}
		set
		{
			// Only attack1, combo_1A, combo_2A and combo_2B follow the attack speed; the other
			// combos, dash and rampage keep their own. These fields are null until StartUnit runs,
			// so setting this earlier fails.
			base.AttackAnimationSpeed = value;
			this.attack1.speed = value;
			this.combo_1A.speed = value;
			this.combo_2A.speed = value;
			this.combo_2B.speed = value;
		}
	}

	public override void StartUnit()
	{
		base.StartUnit();
		this.stand = base.GetAni("stand");
		this.attack1 = base.GetAni("attack1");
		this.combo_1A = base.GetAni("combo_1A");
		// Combo_2A is read from the clip named comboGroundSmash and Rampage from rageMode, so the
		// property names differ from the clip names.
		this.combo_2A = base.GetAni("comboGroundSmash");
		this.combo_2B = base.GetAni("combo_2B");
		this.combo_2C = base.GetAni("combo_2C");
		this.combo_3B = base.GetAni("combo_3B");
		this.combo_3C = base.GetAni("combo_3C");
		this.dash = base.GetAni("dash");
		this.dashCombo1 = base.GetAni("dashcombo1");
		this.rampage = base.GetAni("rageMode");
	}
}
