using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the level: the start platform obstacle_main and, one step above the platform last landed
/// on (m_objectPole), the next platform to jump to.
/// </summary>
public class BLevelManager : MonoBehaviour
{
	public static BLevelManager instance;

	public GameObject m_objectPole;
	public SObstacle m_obstacleMain;
	public GameObject m_objectPlatform;	// copied for each new platform
	public float m_stepHeight = 3f;
	public float m_chanceSkin = 0.25f;

	private List<GameObject> m_listSpawned = new List<GameObject>();
	private int m_currentNumber;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Removes the spawned platforms, puts obstacle_main back as already landed and spawns the next.
	/// </summary>
	public void Reset()
	{
		foreach(GameObject platform in m_listSpawned)
			Destroy(platform);
		m_listSpawned.Clear();

		LeanTween.cancel(m_obstacleMain.gameObject);
		m_obstacleMain.GetComponent<Collider2D>().enabled = true;
		m_obstacleMain.m_hasLanded = true;
		m_objectPole = m_obstacleMain.gameObject;
		m_currentNumber = 0;

		SpawnNext();
	}

	public void SpawnNext()
	{
		// The start platform is left behind at the first scoring landing, and falls away like the
		// others do when jumped from.
		if(m_objectPole != m_obstacleMain.gameObject && m_obstacleMain.GetComponent<Collider2D>().enabled)
			m_obstacleMain.Fall();

		m_currentNumber++;

		GameObject platform = Instantiate(m_objectPlatform);
		platform.name = "obstacle_" + m_currentNumber;
		platform.transform.localPosition = m_objectPole.transform.localPosition + new Vector3(0f, m_stepHeight, 0f);
		platform.SetActive(true);
		platform.GetComponent<SpriteRenderer>().sprite = SCharacter.instance.m_spritePlatform;
		m_listSpawned.Add(platform);

		SObstacle obstacle = platform.GetComponent<SObstacle>();
		obstacle.m_textmeshLabel.color = SCharacter.instance.m_colorPlatformText;
		obstacle.m_textmeshLabel.text = string.Empty + m_currentNumber;
		if(m_currentNumber == SCharacter.instance.m_currentPreviousScore)
			obstacle.m_textmeshLabel.text = "PREVIOUS BEST";

		obstacle.m_objectBest.SetActive(m_currentNumber == Singleton<OGDatastore>.Instance.db.bestScore);

		// Now and then the platform carries the first locked skin that is not price-based.
		obstacle.m_spriteCharacter.gameObject.SetActive(false);
		List<CharacterSkin> skins = SCharacter.instance.m_listCharacterSkins;
		for(int i = 0; i < skins.Count; i++)
		{
			if(!skins[i].isPriceBased && !Singleton<OGDatastore>.Instance.db.gameCharUnlocked[i])
			{
				if(Random.value < m_chanceSkin)
				{
					obstacle.m_spriteLive = skins[i].idle;
					obstacle.m_spriteCharacter.gameObject.SetActive(true);
				}
				break;
			}
		}
	}
}
