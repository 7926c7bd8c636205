/*
 * Builds an endless course from a fixed set of level blocks that leapfrog one another as the ball
 * moves right. Each block is filled with props taken from object pools as it is placed. Start
 * fills one pool per prop prefab and populates every block. Update then moves the leftmost block
 * to the far end once the ball has passed it, and the PopulateProps coroutine returns that block's
 * old props to their pools before drawing new ones. While the game is running, Update also samples
 * the ball's movement and kills the player when it has barely moved for several seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InfiniteModeLevel : MonoBehaviour
{
    public GameObject SolidPrefab;
    public GameObject BoxPrefab;
    public GameObject NoGravityPrefab;
    public GameObject FlipGravityPrefab;
    public GameObject SpikePrefab;
    public GameObject BouncerPrefab;
    public GameObject HangerPrefab;
    public GameObject CogPrefab;
    public GameObject NoDrawPrefab;
    public GameObject SwingPrefab;

    /// <summary>
    /// Expected in left-to-right order; PopLevelBlock rotates it in place, so index 0 stays the
    /// leftmost block and the last index the rightmost.
    /// </summary>
    public List<GameObject> levelBlocks;
    public GameObject leftBlock;

    public GameObject OnBoarding;

    private List<GameObject> originalBlockList;

    /// <summary>
    /// Spawn points tagged propspawn; PopulateProps uses those whose direct parent is the block
    /// being filled.
    /// </summary>
    private List<GameObject> propSpawns = new List<GameObject>();
    /// <summary>
    /// Props placed on any block, kept so they can be found by parent and returned to their pools.
    /// </summary>
    private List<GameObject> currentProps = new List<GameObject>();

    private List<Vector3> originalPositions = new List<Vector3>();

    /// <summary>
    /// Width of one block along x; each recycled block is placed this far right of the current last
    /// one.
    /// </summary>
    private float blockDistance = 20f;

    /// <summary>
    /// Seconds since the last movement sample; it only advances while the game is running.
    /// </summary>
    private float timeFromLastKillCheck;

    /// <summary>
    /// PopulateProps picks a pool by random index, so each prop type is equally likely whatever the
    /// pool's size.
    /// </summary>
    private List<List<GameObject>> poolList = new List<List<GameObject>>();

    private List<GameObject> solidPool = new List<GameObject>();
    private List<GameObject> boxPool = new List<GameObject>();
    private List<GameObject> noGravityPool = new List<GameObject>();
    private List<GameObject> flipGravityPool = new List<GameObject>();
    private List<GameObject> spikePool = new List<GameObject>();
    private List<GameObject> bouncerPool = new List<GameObject>();
    private List<GameObject> hangerPool = new List<GameObject>();
    private List<GameObject> cogPool = new List<GameObject>();
    private List<GameObject> noDrawPool = new List<GameObject>();
    private List<GameObject> swingPool = new List<GameObject>();

    /// <summary>
    /// The ball is sampled every killTimeTreshold / killTresholdCount seconds (4 / 10 = 0.4 s). The
    /// last killTresholdCount distances are averaged, and an average below killMoveTreshold kills
    /// the player.
    /// </summary>
    private float killMoveTreshold = 0.05f;
    private float killTimeTreshold = 4f;
    private int killTresholdCount = 10;
    private Vector3 playerLastPosition = Vector3.zero;
    /// <summary>
    /// Sliding window of distances moved between samples, oldest first, capped at killTresholdCount
    /// entries.
    /// </summary>
    private List<float> movementPerFrame = new List<float>();

    void Start()
    {
        originalBlockList = levelBlocks;
        // Spawn points are gathered only here, so PopulateProps sees just those that exist at
        // Start.
        SpawnPointBehaviour[] spawns = FindObjectsOfType<SpawnPointBehaviour>();

        foreach (SpawnPointBehaviour spawn in spawns)
        {
            if (spawn.tag == "propspawn")
            {
                propSpawns.Add(spawn.gameObject);
            }
        }
     
        // A pool must be registered here for PopulateProps to draw from it.
        poolList.Add(solidPool);
        poolList.Add(boxPool);
        poolList.Add(noGravityPool);
        poolList.Add(flipGravityPool);
        poolList.Add(spikePool);
        poolList.Add(bouncerPool);
        poolList.Add(hangerPool);
        poolList.Add(cogPool);
        poolList.Add(noDrawPool);
        poolList.Add(swingPool);

        // Pools have a fixed size and never grow; when every object in the chosen pool is in use,
        // that spawn point stays empty.
        CreatePool(solidPool, SolidPrefab, 10);
        CreatePool(boxPool, BoxPrefab, 10);
        CreatePool(noGravityPool, NoGravityPrefab, 5);
        CreatePool(flipGravityPool, FlipGravityPrefab, 5);
        CreatePool(spikePool, SpikePrefab, 10);
        CreatePool(bouncerPool, BouncerPrefab, 10);
        CreatePool(hangerPool, HangerPrefab, 5);
        CreatePool(cogPool, CogPrefab, 5);
        CreatePool(noDrawPool, NoDrawPrefab, 5);
        CreatePool(swingPool, SwingPrefab, 5);

        int i = 0;
        foreach (GameObject block in levelBlocks)
        {
            originalPositions.Add(block.transform.position);
            // One coroutine per block; they run interleaved, each yielding a frame per prop.
            StartCoroutine(PopulateProps(i));
            i++;
        }

        // First enter setup
        int firstEnter = PlayerPrefs.GetInt("endlessmodevisited", 0);
        // The flag is saved before onboarding is shown, so onboarding appears only on the first
        // visit.
        if (firstEnter == 0)
        {
            PlayerPrefs.SetInt("endlessmodevisited", 1);
            FirstEnter();
        }
    }

    private void CreatePool(List<GameObject> pool, GameObject prefab, int pooledAmount)
    {
        for (int i = 0; i < pooledAmount; i++)
        {
            GameObject obj = Instantiate(prefab);

            // Each GameObject in the prop that carries a Collider2D gets one EndlessPropBehaviour
            // per collider, so a child with two colliders gets two.
            Collider2D[] colliders = obj.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D collider in colliders)
            {
                collider.gameObject.AddComponent<EndlessPropBehaviour>();
            }

            // Kept inactive until placed; activeInHierarchy is how PopulateProps tells a free
            // pooled object from one in use.
            obj.SetActive(false);
            pool.Add(obj);
        }
    }

    private void FirstEnter()
    {
        OnBoarding.SetActive(true);
    }

    void Update()
    {
        if (GameStateController.instance.currentBallObject != null)
        {
            // Recycles once the ball is two block widths past the leftmost block. For example,
            // with the leftmost block at x = 0, the block moves when the ball passes x = 40. At
            // most one block moves per frame.
            if (GameStateController.instance.currentBallObject.transform.position.x > levelBlocks[0].transform.position.x + blockDistance * 2f)
            {
                PopLevelBlock();
            }

            if (GameStateController.instance.GameState == GameStateController.GameStateStatus.RUNNING)
            {
                CheckStuckPlayer();
            }
        }        
    }

    private void CheckStuckPlayer()
    {
        timeFromLastKillCheck += Time.deltaTime;

        // Heuristic for death. Measure movement then decide on death
        float frameCheckPerMove = killTimeTreshold / killTresholdCount;
        // A sample is taken only when the accumulated time exceeds the interval.
        if (timeFromLastKillCheck > frameCheckPerMove)
        {
            // The first sample measures from the origin, since playerLastPosition starts at
            // Vector3.zero.
            float moved = (playerLastPosition - GameStateController.instance.currentBallObject.transform.position).magnitude;

            // Until the window holds killTresholdCount samples, the average covers only the
            // samples taken so far.
            if (movementPerFrame.Count < killTresholdCount)
            {
                movementPerFrame.Add(moved);
            }
            else
            {
                movementPerFrame.RemoveAt(0);
                movementPerFrame.Add(moved);
            }

            float totalFrameMovement = 0f;
            foreach (float mov in movementPerFrame)
            {
                totalFrameMovement += mov;
            }
            // Mean distance per interval; for example, ten samples totalling 0.3 give 0.03, which
            // is below 0.05, so the player is killed.
            totalFrameMovement /= movementPerFrame.Count;

            if (totalFrameMovement < killMoveTreshold)
            {
                HazardBehaviour.KillPlayer(null);
            }

            // The baseline and timer reset only after a sample, so the next distance covers one
            // whole interval.
            playerLastPosition = GameStateController.instance.currentBallObject.transform.position;
            timeFromLastKillCheck = 0f;
        }
        // End heuristic
    }

    private void PopLevelBlock()
    {
        // Moves the leftmost block to the rightmost block's spot plus one block width; for
        // example, blocks at 0, 20 and 40 become 20, 40 and 60.
        levelBlocks[0].transform.position = levelBlocks[levelBlocks.Count - 1].transform.position;
        levelBlocks[0].transform.position = new Vector3(levelBlocks[0].transform.position.x + blockDistance, levelBlocks[0].transform.position.y, levelBlocks[0].transform.position.z);

        GameObject tempBlock = levelBlocks[0];

        // Shifts every entry left by one and puts the moved block last, keeping the list in x
        // order.
        for (int i = 0; i < levelBlocks.Count - 1; i++)
        {
            levelBlocks[i] = levelBlocks[i + 1];
        }

        levelBlocks[levelBlocks.Count - 1] = tempBlock;

        // Only the moved block is repopulated; the others keep their props.
        StartCoroutine(PopulateProps(levelBlocks.Count - 1));

        // Needs at least two blocks. With blocks at 20, 40 and 60 after a rotation, this puts
        // leftBlock at 40 - 20 - 0.5 = 19.5, half a unit left of the new leftmost block.
        leftBlock.transform.position = new Vector3(levelBlocks[1].transform.position.x - blockDistance - .5f, levelBlocks[1].transform.position.y, levelBlocks[1].transform.position.z);
    }

    private void ResetBlocks()
    {
        int i = 0;
        foreach (GameObject block in originalBlockList)
        {
            block.transform.position = originalPositions[i];
            StartCoroutine(PopulateProps(i));
            i++;
        }
        levelBlocks = originalBlockList;
    }
   

    /// <summary>
    /// Runs as a coroutine and yields a frame after each prop it removes or places, so the work is
    /// spread over frames. The block is taken once at the start, as the list may rotate before the
    /// work is done.
    /// </summary>
    IEnumerator PopulateProps(int blockIndex)
    {
        Transform block = levelBlocks[blockIndex].transform;
        // Removals are collected and applied after the loop, because currentProps cannot be
        // changed while it is being enumerated.
        List<GameObject> removedProps = new List<GameObject>();
        foreach (GameObject prop in currentProps)
        {
            // A prop belongs to this block when the block is its direct parent; null entries are
            // skipped.
            if (prop != null && prop.transform.parent == block)
            {
                // Detaching and deactivating returns the prop to its pool for reuse.
                prop.transform.SetParent(null);
                prop.SetActive(false);
                removedProps.Add(prop);
                yield return new WaitForEndOfFrame();
            }
        }

        foreach (GameObject obj in removedProps)
        {
            currentProps.Remove(obj);
        }

        // Chance per spawn point in thousandths: a base of 100 (10%) plus 2 for each unit of the
        // ball's x position.
        int difficulty = 100; // per mil

        if (GameStateController.instance.currentBallObject != null)
        {
            difficulty += (int) (GameStateController.instance.currentBallObject.transform.position.x * 2);
        }

        // Keeps the floor at 10% when the ball is left of x = 0. A ball at x = 200 gives 500, a
        // 50% chance. From x = 450 the value reaches 1000 and every spawn point is filled, since
        // Random.Range(0, 1000) returns 0 to 999.
        if (difficulty < 100)
        {
            difficulty = 100;
        }

        foreach (GameObject spawn in propSpawns)
        {            
            if (spawn.transform.parent == block && Random.Range(0, 1000) < difficulty )
            {
                // The integer Random.Range excludes its upper bound, so the result is always a
                // valid pool index.
                int poolIndex = Random.Range(0, poolList.Count);

                // Takes the first inactive object in the chosen pool; if none is free, the loop
                // ends and this spawn point gets nothing.
                for (int i = 0; i < poolList[poolIndex].Count; i++)
                {
                    if (!poolList[poolIndex][i].activeInHierarchy)
                    {
                        // Parented to the block so the prop moves with it when the block is
                        // recycled, and so the removal pass above finds it.
                        poolList[poolIndex][i].transform.SetParent(block);
                        poolList[poolIndex][i].transform.position = spawn.transform.position;
                        poolList[poolIndex][i].SetActive(true);
                        currentProps.Add(poolList[poolIndex][i]);
                        yield return new WaitForEndOfFrame();
                        break;
                    }
                }
            }
        }
    }   
}
