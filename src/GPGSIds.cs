/// <summary>
/// Holds achievement identifiers as compile-time string constants, one field per achievement, so
/// callers name an achievement by field instead of repeating a literal. Each value is
/// ACHIEVEMENT_ID_ followed by the upper-cased part of the field name after achievement_. Because
/// these are const, their values are copied into calling code at compile time, so a changed
/// identifier takes effect only where callers are rebuilt.
/// </summary>
public static class GPGSIds {
	public const string achievement_warrior = "ACHIEVEMENT_ID_WARRIOR";

	public const string achievement_drunkard = "ACHIEVEMENT_ID_DRUNKARD";

	public const string achievement_nobleman = "ACHIEVEMENT_ID_NOBLEMAN";

	public const string achievement_stonecutter = "ACHIEVEMENT_ID_STONECUTTER";

	public const string achievement_fighter = "ACHIEVEMENT_ID_FIGHTER";

	public const string achievement_mad_potter = "ACHIEVEMENT_ID_MAD_POTTER";

	public const string achievement_king = "ACHIEVEMENT_ID_KING";

	/// <summary>
	/// The numeral fields are declared out of order (iii before i and ii, iv later); declaration
	/// order has no effect on their values.
	/// </summary>
	public const string achievement_iii = "ACHIEVEMENT_ID_III";

	public const string achievement_i = "ACHIEVEMENT_ID_I";

	public const string achievement_ii = "ACHIEVEMENT_ID_II";

	public const string achievement_lumberjack = "ACHIEVEMENT_ID_LUMBERJACK";

	public const string achievement_bandit = "ACHIEVEMENT_ID_BANDIT";

	public const string achievement_rampage = "ACHIEVEMENT_ID_RAMPAGE";

	public const string achievement_slaughterhouse = "ACHIEVEMENT_ID_SLAUGHTERHOUSE";

	public const string achievement_adventurer = "ACHIEVEMENT_ID_ADVENTURER";

	public const string achievement_bloodbath = "ACHIEVEMENT_ID_BLOODBATH";

	public const string achievement_raider = "ACHIEVEMENT_ID_RAIDER";

	public const string achievement_a_true_dwarf = "ACHIEVEMENT_ID_A_TRUE_DWARF";

	public const string achievement_wanderer = "ACHIEVEMENT_ID_WANDERER";

	public const string achievement_iv = "ACHIEVEMENT_ID_IV";

	public const string achievement_ronin = "ACHIEVEMENT_ID_RONIN";

	public const string achievement_gourmet = "ACHIEVEMENT_ID_GOURMET";

	public const string achievement_blacksmith = "ACHIEVEMENT_ID_BLACKSMITH";

	public const string achievement_mage = "ACHIEVEMENT_ID_MAGE";
}
