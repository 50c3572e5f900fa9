/// <summary>
/// Holds only the BoosterType enum. NONE is its first member and also its default value, 0.
/// </summary>
public class Booster
{
	public enum BoosterType
	{
		NONE,
		Hammer,
		CandyCrane,
		CandyPack,
		Shuffle,
		CandySpecial,
		PrePlusMove,
		PreWhiteCandy,
		PreCandyPack,
		PrePlusMove4,
		PrePlusMove5,
		PrePlusMove6,
		PrePlusMove7,
	}
}
