// Stand-in for the studio's plugin kit, its datastore and stats: they keep the game's data for real,
// as JSON files under Application.persistentDataPath, saved on pause and quit.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

public class OGDatastore : Singleton<OGDatastore>
{
	const string FileName = "OGDatastore.json";
	static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { IncludeFields = true };

	public GameDb db;

	public void Init()
	{
		db = Load<GameDb>(FileName);
		Log("Init " + PathOf(FileName));
	}

	public void SaveDbToDisk()
	{
		Save(FileName, db);
		Log("saved");
	}

	public void SaveAllModelsToDisk() => SaveDbToDisk();
	public void _PrintAllData() => Log(ToJson(db));

	public void _DeleteAllData()
	{
		File.Delete(PathOf(FileName));
		db = new GameDb();
		GameDb.PatchDb();
		Log("all data deleted");
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
			SaveDbToDisk();
	}

	void OnApplicationQuit() => SaveDbToDisk();

	internal static string ToJson(object data) => JsonSerializer.Serialize(data, s_json);
	static string PathOf(string file) => Path.Combine(Application.persistentDataPath, file);

	internal static T Load<T>(string file) where T : new() =>
		File.Exists(PathOf(file)) ? JsonSerializer.Deserialize<T>(File.ReadAllText(PathOf(file)), s_json) : new T();

	internal static void Save(string file, object data)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(PathOf(file), ToJson(data));
	}
}

public class OGStatsDb
{
	public int lastScore, lastHighscore, secondLastHighscore, lastCoinsEarned, highscore, numOfNewHighscores;
	public int totalCoinsEarned, totalCoinsSpent, lastCharacterIndexRewarded, totalCharactersRewarded, totalCharactersBuy;
	public int appTimeInSeconds;

	// Setting the last score keeps the best before the last run, and the best before that.
	[JsonIgnore]
	public int LastScore
	{
		get => lastScore;
		set
		{
			secondLastHighscore = lastHighscore;
			lastHighscore = highscore;
			lastScore = value;
		}
	}
}

public class OGStats : Singleton<OGStats>
{
	const string FileName = "OGStats.json";

	public OGStatsDb db;
	public event Action<int> onEverySecondDelegate;
	public event Action<int> onEveryMinuteDelegate;
	float m_secondTimer;

	// The app's running time, across runs.
	public int AppTimeInSeconds => db.appTimeInSeconds;

	public void Init()
	{
		db = OGDatastore.Load<OGStatsDb>(FileName);
		Log("Init, app time " + AppTimeInSeconds + " s");
	}

	public void PrintStats() => Log(OGDatastore.ToJson(db));

	void Update()
	{
		if (db == null)
			return;
		for (m_secondTimer += Time.deltaTime; m_secondTimer >= 1f; m_secondTimer -= 1f)
		{
			db.appTimeInSeconds++;
			onEverySecondDelegate?.Invoke(db.appTimeInSeconds);
			if (db.appTimeInSeconds % 60 == 0)
				onEveryMinuteDelegate?.Invoke(db.appTimeInSeconds / 60);
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
			OGDatastore.Save(FileName, db);
	}

	void OnApplicationQuit() => OGDatastore.Save(FileName, db);
}
