/// <summary>
/// What a unit is doing. The behaviours name their states after these values and read them back
/// with Enum.Parse, so each name must equal its state's name. Unkown is spelled as the code spells
/// it.
/// </summary>
public enum ActionState
{
	None,
	Idle,
	Run,
	Attack,
	AttackCooldown,
	Hit,
	Dead,
	Dash,
	Cast,
	Birth,
	Sleep,
	Panic,
	Freeze,
	Unkown
}
