/*
 * Spawns enemy waves at one of two spawn points on a random timer, reusing deactivated enemies
 * from per-kind lists when it can. Start rolls a side and instantiates a first wave at once. After
 * that, Update counts the timer down only while GameManager reports the game started. When the
 * timer runs out, Update rerolls the side, calls Spawn and restarts the timer. Each wave draws 4
 * to 12 enemies, and one roll of 0 to 99 against fixed bands picks each enemy's kind. Spawn takes
 * entries from the dead lists but never adds to them.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{

    /// <summary>
    /// Templates cloned by Instantiate; each must carry an EnemyStats component, since every spawn
    /// path calls GetComponent&lt;EnemyStats&gt;() on the result and writes to it.
    /// </summary>
    public Transform Scout, Fat, Glider, Shieldling, Monk, Bard;
    /// <summary>
    /// Used when randomSpawn is 1, with enemies set to face right; SpawnRight is used for 2, with
    /// enemies facing left.
    /// </summary>
    public Transform SpawnLeft;
    public Transform SpawnRight;

    /// <summary>
    /// Seconds left until the next wave; set to a random 3 to 4.5 seconds and only decreased in
    /// Update while the game has started.
    /// </summary>
    private float timeWaves;
    /// <summary>
    /// Random.Range with int bounds excludes the upper one, so this is only ever 1 or 2.
    /// </summary>
    private int randomSpawn;

    /// <summary>
    /// Per-kind reuse lists read by Spawn: the front entry is moved, reactivated and removed
    /// instead of instantiating a new clone.
    /// </summary>
    public List<Transform> deadScouts = new List<Transform>();
    public List<Transform> deadFats = new List<Transform>();
    public List<Transform> deadGliders = new List<Transform>();
    public List<Transform> deadShieldlings = new List<Transform>();
    public List<Transform> deadMonks = new List<Transform>();
    public List<Transform> deadBards = new List<Transform>();


    /// <summary>
    /// Set in Awake, so it holds whichever SpawnManager woke last, and it is null before any has.
    /// </summary>
    public static SpawnManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }


    void Start()
    {        
        timeWaves = Random.Range(3f, 4.5f);
        randomSpawn = Random.Range(1, 3);
        // The first wave spawns here whether or not the game has started, and without playing
        // AngryMob.
        SpawnFirstWave();

    }


    void Update()
    {
        // While the game has not started, the timer is frozen rather than reset, so the countdown
        // resumes from the remaining time.
        if(GameManager.Instance.gameStarted)
        {
            if(timeWaves > 0)
            {
                timeWaves -= Time.deltaTime;
            }
            else
            {
                // The side is rerolled before Spawn reads it; any time by which the countdown
                // overshot zero is dropped when the timer restarts.
                randomSpawn = Random.Range(1, 3);
                Spawn();
                timeWaves = Random.Range(3f, 4.5f);
            }
        }


    }

    /// <summary>
    /// Builds the opening wave by always instantiating new clones; the dead lists are not consulted
    /// here.
    /// </summary>
    private void SpawnFirstWave()
    {
        // Int Range excludes its maximum, so a wave has 4 to 12 enemies.
        int EnemyCount = Random.Range(4, 13);
        Transform spawn = randomSpawn == 1 ? SpawnLeft : SpawnRight;
        
        for (int i = 0; i < EnemyCount; i++)
        {
            Transform Enemy;
            // The roll is 0 to 99 and picks a kind by band: 0–41 Scout (42%), 42–59 Fat (18%),
            // 60–74 Glider (15%), 75–84 Bard (10%), 85–92 Shieldling (8%), 93–99 Monk (7%); for
            // example, a roll of 60 gives a Glider.
            int randomEnemyType = Random.Range(0, 100);
            if (randomEnemyType <= 41)
            {
                // Scatters each enemy up to 1.8 units either side of the spawn point so a wave
                // does not stack on one spot.
                Enemy = Instantiate(Scout, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);
                // Enemies from the left spawn face right, and those from the right spawn face
                // left.
                Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
            }
            else if (randomEnemyType > 41 && randomEnemyType <= 59)
            {                                  
                Enemy = Instantiate(Fat, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);                
                Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
            }
            else if (randomEnemyType > 59 && randomEnemyType <= 74)
            {                
                // Gliders appear 5 units above the spawn point with a narrower 1-unit horizontal
                // scatter.
                Enemy = Instantiate(Glider, new Vector2(spawn.position.x + Random.Range(-1f, 1f), spawn.position.y + 5), Quaternion.identity);
                Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
            }
            else if (randomEnemyType > 74 && randomEnemyType <= 84)
            {                
                Enemy = Instantiate(Bard, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);
                Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
            }
            else if (randomEnemyType > 84 && randomEnemyType <= 92)
            {
                Enemy = Instantiate(Shieldling, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);
                Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
            }                        
            else if(randomEnemyType > 92 && randomEnemyType <= 100)
            {                                
                Enemy = Instantiate(Monk, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);
                Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
            }            

        }        
    }

    /// <summary>
    /// Uses the same wave roll as SpawnFirstWave, but each kind is first taken from its dead list
    /// and is only instantiated when that list is empty.
    /// </summary>
    private void Spawn()
    {
        int EnemyCount = Random.Range(4, 13);        
        Transform spawn = randomSpawn == 1 ? SpawnLeft : SpawnRight;        

        for (int i = 0; i < EnemyCount; i++)
        {
            Transform Enemy;
            int randomEnemyType = Random.Range(0, 100);
            if (randomEnemyType <= 41)
            {
                // An empty list means no reusable Scout, so a new clone is made; otherwise the
                // front entry is reused.
                if(deadScouts.Count == 0)
                {
                    Enemy = Instantiate(Scout, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                }
                else
                {
                    // Position and facing are set before SetActive(true) so the enemy is already
                    // placed when it turns active. Removing it from the list stops the same entry
                    // being handed out again later in this wave.
                    Enemy = deadScouts[0];
                    Enemy.position = new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                    deadScouts.Remove(Enemy);
                    Enemy.gameObject.SetActive(true);                    
                }
                
            }
            else if (randomEnemyType > 41 && randomEnemyType <= 59)
            {               
                if(deadFats.Count == 0)
                {
                    Enemy = Instantiate(Fat, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                }
                else
                {
                    Enemy = deadFats[0];
                    Enemy.position = new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                    deadFats.Remove(Enemy);
                    Enemy.gameObject.SetActive(true);                    
                }
               
            }
            else if (randomEnemyType > 59 && randomEnemyType <= 74)
            {
                if(deadGliders.Count == 0)
                {
                    Enemy = Instantiate(Glider, new Vector2(spawn.position.x + Random.Range(-1f, 1f), spawn.position.y + 5), Quaternion.identity);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                }
                else
                {
                    Enemy = deadGliders[0];
                    // Reused gliders get the same raised, narrower placement as new ones.
                    Enemy.position = new Vector2(spawn.position.x + Random.Range(-1f, 1f), spawn.position.y + 5);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                    deadGliders.Remove(Enemy);
                    Enemy.gameObject.SetActive(true);                   
                }
                
            }
            else if (randomEnemyType > 74 && randomEnemyType <= 84)
            {
                if(deadBards.Count == 0)
                {
                    Enemy = Instantiate(Bard, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                }
                else
                {
                    Enemy = deadBards[0];
                    Enemy.position = new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y);                    
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                    deadBards.Remove(Enemy);
                    Enemy.gameObject.SetActive(true);                    
                }                
            }
            else if (randomEnemyType > 84 && randomEnemyType <= 92)
            {
                if(deadShieldlings.Count == 0)
                {
                    Enemy = Instantiate(Shieldling, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                }
                else
                {
                    Enemy = deadShieldlings[0];
                    Enemy.position = new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y);                    
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                    deadShieldlings.Remove(Enemy);
                    Enemy.gameObject.SetActive(true);                    
                }                
            }
            else if (randomEnemyType > 92 && randomEnemyType <= 100)
            {
                if(deadMonks.Count == 0)
                {
                    Enemy = Instantiate(Monk, new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y), Quaternion.identity);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                }
                else
                {
                    Enemy = deadMonks[0];
                    Enemy.position = new Vector2(spawn.position.x + Random.Range(-1.8f, 1.8f), spawn.position.y);
                    Enemy.GetComponent<EnemyStats>().isFacingRight = randomSpawn == 1 ? true : false;
                    deadMonks.Remove(Enemy);
                    Enemy.gameObject.SetActive(true);
                }
                
            }

        }

        // Played once per wave after all enemies are placed; the first wave from Start does not
        // play it.
        GameManager.Instance.AngryMob.Play();
    }



}
