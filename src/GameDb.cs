using System.Collections.Generic;

/// <summary>
/// The game's saved data, kept by OGDatastore.
/// </summary>
[System.Serializable]
public class GameDb
{
	public int bestScore;
	public int currency;
	public int currentCharSkin;
	public List<bool> gameCharUnlocked = new List<bool>();

	/// <summary>
	/// Brings a loaded or new db to the current game: one unlock flag for each skin, the first skin
	/// unlocked and a current skin within range. Called right after the datastore loads.
	/// </summary>
	public static void PatchDb()
	{
		GameDb db = Singleton<OGDatastore>.Instance.db;
		int count = OGConstant.CharacterNames.Length;

		while (db.gameCharUnlocked.Count < count)
			db.gameCharUnlocked.Add(false);
		if (db.gameCharUnlocked.Count > count)
			db.gameCharUnlocked.RemoveRange(count, db.gameCharUnlocked.Count - count);

		db.gameCharUnlocked[0] = true;

		if (db.currentCharSkin < 0 || db.currentCharSkin >= count)
			db.currentCharSkin = 0;
	}
}
