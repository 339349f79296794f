/*
 * Decides which flying objects to spawn and when, and hands each batch to the game controller.
 * Update counts time while canGenerateObjects is set and, when the interval elapses, calls the
 * parameterless GenerateObjects, which spawns according to generationType and then sets the next
 * interval from that type. ChangeAttackStage, repeated through ScheduleChangeAttackStage, rolls a
 * new generationType from the trigger level's row of the chance table. Each spawn helper
 * instantiates a prefab, sets its angle, speed, orbit index and radius through SetInitialData, and
 * copies the speed multiplier and collidability rules from the game controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ObjectGenerator : MonoBehaviour 
{
    /// <summary>
    /// ChangeAttackStage uses Total - 1 as the highest chance column it reads.
    /// </summary>
    public enum ObjectGenerationType {
        Normal = 0,
        Agressive2X1,
        Agressive3X1,
        Agressive4X1,
        RainbowUnihorn,
        Figures345,
        Figures456,
        Total
    }

    public GameObject enemyPrefab;
    public GameObject scoresPrefab;
    public GameObject powerupPrefab;

    /// <summary>
    /// Row n - 1 holds trigger level n, one column per enum value in order. A type's value is the
    /// highest roll that can still select it; the first column is 1 in every row, so Normal takes
    /// any roll no other column covers.
    /// </summary>
    private float[,] ObjectGenerationTypeChance = new float[,] 
    {
        //NORMAL    AGRESIVE2X1 AGRESIVE3X1 AGRESIVE4X1 RAINBOW FIG:345   FIG:456 SPAWN CHANCE
        {1,         0,          0,          0,          0,      0,  0,         1},   // LEVEL_1
        {1,         .45f,       0,          0,          0,      0,  0,         1.2f},  // LEVEL_2
        {1,         .85f,       0,          0,          0,      0,  0,         1}, // LEVEL_3
        {1,         .12f,       0,          0,          0,      0,  0,         1.05f},   // LEVEL_4
        {1,         .0f,        0,          0,          0,      1,  0,         1},   // LEVEL_5
        {1,         .12f,       0,          0,          0,      0,  0,         1.05f},  // LEVEL_6
        {1,         .2f,        0,          0,          0,      0,  0,         0.8f},  // LEVEL_7
        {1,         .75f,       .55f,       .2f,        0,      0,  0,         1.25f}, // LEVEL_8
        {1,         .0f,        0,          0,          1,      0,  0,         1},  // LEVEL_9
        {1,         0,          0,          0,          0,      0,  1,         .8f},  // LEVEL_10
        {1,         .55f,       0,          0,          0,      0,  0,         1.25f}, // LEVEL_11
        {1,         .65f,       .4f,        .2f,        0,      0,  0,         1},  // LEVEL_12
        {1,         .2f,        0,          0,          0,      0,  0,         1.05f}, // LEVEL_13
        {1,         .2f,        0,          0,          0,      0,  0,         .8f}, // LEVEL_14
        {1,         0,          0,          0,          0,      0,  1,         1.2f}, // LEVEL_15
        {1,         .3f,        .2f,        0,          0,      0,  0,         .8f}, // LEVEL_16
        {1,         0,          0,          0,          1,      0,  0,         1.25f}, // LEVEL_17
    };

    /// <summary>
    /// Each row is an object count and an object type. GenerateFiguresSequence walks the rows in
    /// order; a maximum of 4 cycles rows 0 to 3, a maximum of 6 all six.
    /// </summary>
    private int[,] SequenceGeneration = new int[,] {
        {3, (int) FlyingObject.ObjectType.Enemy},
        {3, (int) FlyingObject.ObjectType.Scores},
        {4, (int) FlyingObject.ObjectType.Enemy},
        {4, (int) FlyingObject.ObjectType.Scores},
        {5, (int) FlyingObject.ObjectType.Enemy},
        {5, (int) FlyingObject.ObjectType.Scores},
    };

    public float enemySpawnChance = 0.2f;
    public float generationTimeInterval = 2.5f;
    public bool canGenerateObjects = false;
    public float generationTimePassed = 0.0f;

    public GameController gameController;

    public ObjectGenerationType generationType;

    private GameObject[] objectPrefabs = new GameObject[3];
    void Start () 
    {
        objectPrefabs[0] = enemyPrefab;
        objectPrefabs[1] = scoresPrefab;
        objectPrefabs[2] = powerupPrefab;
    }


    void Update () 
    {
        if (!canGenerateObjects)
        {
            return;
        }

        generationTimePassed += Time.deltaTime;
        if (generationTimePassed >= generationTimeInterval)
        {
            // Resetting to zero instead of subtracting the interval drops any time this frame ran
            // past the interval.
            generationTimePassed = 0.0f;
            
            // GenerateObjects also sets generationTimeInterval for the wait before the next batch.
            gameController.AddGameObjects(GenerateObjects());
        }
    }

    public void ResetGenerationTimer() 
    {
        // The two-beat interval holds only until the next spawn, when GenerateObjects replaces it
        // from generationType.
        enemySpawnChance = 0.8f;
        
        generationTimePassed = 0.0f;
        
        generationTimeInterval = GameController.ONE_BEAT_TIME * 2f;
    }

    public void ChangeAttackStage() 
    {
        ObjectGenerationType toChangeGeneration = ObjectGenerationType.Normal;

        // The loop walks from the last type down and takes the first whose chance is at least the
        // roll. At level 8 a roll of 0.5 skips the zeros and 0.2, then matches 0.55 and picks
        // Agressive3X1; a roll of 0.1 picks Agressive4X1.
        float roll = UnityEngine.Random.Range(0.01f, 1f);
        for (int i = ((int)ObjectGenerationType.Total) - 1; i >= 0; i--) 
        {
            // triggerLevel must lie between 1 and 17 to index a row.
            float chance = ObjectGenerationTypeChance[gameController.triggerLevel - 1, i];
            if (chance >= roll) 
            {
                toChangeGeneration = (ObjectGenerationType) i;
                break;
            }
        }
        generationType = toChangeGeneration;

        // A figure stage restarts the sequence at row 0, and the maximum sets how many rows are
        // cycled.
        switch (generationType)
        {
            case ObjectGenerationType.Figures345:
                figuresGenerationNow = 0;
                figuresGenerationMax = 4;
                break;
            case ObjectGenerationType.Figures456:
                figuresGenerationNow = 0;
                figuresGenerationMax = 6;
                break;
        }
    }

    public void ScheduleChangeAttackStage(float interval)
    {
        // The method is named as a string, so renaming ChangeAttackStage silently stops the
        // repeats; the first call comes after one interval, not at once.
        InvokeRepeating("ChangeAttackStage", interval, interval);
    }

    public void UnscheduleChangeAttackStage()
    {
        CancelInvoke("ChangeAttackStage");
    }

    /// <summary>
    /// Static, so every generator shares one count of enemies spawned since the last break.
    /// </summary>
    static int aggressiveEnemyCount = 0;
    List<GameObject> GenerateAgressiveObjectNx1(int n)
    {
        List<GameObject> newObjects = new List<GameObject>(1);

        // For n = 2, calls with the count at 0, 1 and 2 each spawn an enemy; the next call sees 3
        // > 2, resets the count and spawns one non-enemy object.
        if (aggressiveEnemyCount > n)
        {
            aggressiveEnemyCount = 0;

            // A zero chance makes the enemy test in GenerateRandomObject fail, since Random.value
            // never exceeds 1, so the break is a power-up or scores object; the old chance is
            // restored right after.
            float currentSpawn = enemySpawnChance;
            enemySpawnChance = 0.0f;
            newObjects.AddRange(GenerateRandomObject());
            enemySpawnChance = currentSpawn;

            return newObjects;
        }

        aggressiveEnemyCount++;

        GameObject newFlyingObject = Instantiate(enemyPrefab, new Vector3(), Quaternion.identity) as GameObject;
        FlyingObject flyingComponent = newFlyingObject.GetComponent<FlyingObject>();
        // Random start angle, speed delta from 0.1 to 0.6, orbit MAX_VISIBLE_ORBITS - 2.
        flyingComponent.SetInitialData(
            UnityEngine.Random.value * 2 * Mathf.PI,
            gameController.playerAngleSpeed,
            UnityEngine.Random.value * 0.5f + 0.1f,
            GameController.MAX_VISIBLE_ORBITS - 2,
            gameController.orbits[GameController.MAX_VISIBLE_ORBITS - 2]
        );
        flyingComponent.angleSpeedMulti = gameController.objectAngleSpeedMulti;
        // Enemies are collidable only while deltaMulti is exactly 1.
        flyingComponent.collidable = gameController.deltaMulti == 1.0f;
        newObjects.Add(newFlyingObject);

        return newObjects;
    }

    List<GameObject> GenerateEnemyLine(float startAngle, float speedDelta) 
    {
        // Angle step 0 and line step 1 stack four enemies at one angle, from orbit
        // MAX_VISIBLE_ORBITS - 1 inward to MAX_VISIBLE_ORBITS - 4.
        return GenerateObjects(4, FlyingObject.ObjectType.Enemy, GameController.MAX_VISIBLE_ORBITS - 1, 1, startAngle, speedDelta, 0);
    }

    List<GameObject> GenerateEnemySquare()
    {
        // Four enemies a quarter turn apart on a single orbit.
        return GenerateEnemies(4, 0, Mathf.PI / 2);
    }

    List<GameObject> GenerateEnemyHexagon()
    {
        return GenerateEnemies(6, 0, Mathf.PI / 3);
    }

    List<GameObject> GenerateEnemyTriangle()
    {
        // Three enemies 120 degrees apart.
        return GenerateEnemies(3, 0, Mathf.PI / 3 * 2);
    }

    List<GameObject> GenerateRandomFigure() 
    {
        List<GameObject> newObjects = new List<GameObject>(8);

        // Under 0.3 gives two opposite lines sharing one speed, 0.3 to 0.6 a square, and the rest
        // a hexagon.
        float randomDelta = UnityEngine.Random.value;

        if (randomDelta < 0.3f)
        {
            float spd = UnityEngine.Random.value * 0.5f + 0.1f;
            newObjects.AddRange(GenerateEnemyLine(0, spd));
            newObjects.AddRange(GenerateEnemyLine(Mathf.PI, spd));
        }
        else if (randomDelta < 0.6f)
        {
            newObjects.AddRange(GenerateEnemySquare());
        }
        else 
        {
            newObjects.AddRange(GenerateEnemyHexagon());
        }

        return newObjects;
    }

    List<GameObject> GenerateEnemies(int count, int lineStep, float angleStep) 
    {
        // Line step 0 keeps every enemy on orbit MAX_VISIBLE_ORBITS - 1; the random start angle
        // and speed delta are drawn once and shared by the group.
        return GenerateObjects(count, FlyingObject.ObjectType.Enemy, GameController.MAX_VISIBLE_ORBITS - 1, lineStep, UnityEngine.Random.value * 2 * Mathf.PI, UnityEngine.Random.value * 0.5f + 0.1f, angleStep);
    }

    /// <summary>
    /// For each object, lStep moves it lineStep orbits further in and angleStep further around; its
    /// orbit radius is read at its own orbit index.
    /// </summary>
    List<GameObject> GenerateObjects(int count, FlyingObject.ObjectType type, int startLine, int lineStep, float startAngle, float angleSpeedDelta, float angleStep)
    {

        GameObject newFlyingObject = null;
        float currentAngle = startAngle;
        // Only the enemy branch changes this, so power-ups and scores objects stay collidable.
        bool isCollidable = true;

        List<GameObject> newObjects = new List<GameObject>(1);

        for (int i = 0, lStep = 0; i < count; i++) 
        {
            switch (type)
            {
                case FlyingObject.ObjectType.Powerup:
                    newFlyingObject = Instantiate(powerupPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
                    break;
                case FlyingObject.ObjectType.Scores:
                    newFlyingObject = Instantiate(scoresPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
                    break;
                default:
                    newFlyingObject = Instantiate(enemyPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity) as GameObject;
                    isCollidable = gameController.deltaMulti == 1.0f;
                    break;
            }

            FlyingObject flyingComponent = newFlyingObject.GetComponent<FlyingObject>();

            // startLine - lStep must stay a valid index into orbits for every object in the batch.
            flyingComponent.SetInitialData(
                currentAngle,
                gameController.playerAngleSpeed,
                angleSpeedDelta,
                startLine - lStep,
                gameController.orbits[startLine - lStep]
            );

            flyingComponent.angleSpeedMulti = gameController.objectAngleSpeedMulti;
            flyingComponent.collidable = isCollidable;

            newObjects.Add(newFlyingObject);

            lStep += lineStep;
            currentAngle += angleStep;
        }

        return newObjects;
    }

    List<GameObject> GenerateRandomObject() 
    {
        List<GameObject> newObject = new List<GameObject>(1);

        GameObject newFlyingObject = null;

        bool isCollidable = true;

        // The enemy branch fires with a probability close to enemySpawnChance and only while fewer
        // than 3 enemies exist; otherwise a power-up gets a 20% chance if none exists, and scores
        // objects are the fallback. Each test draws its own random value.
        if (UnityEngine.Random.value > 1.0f - enemySpawnChance && gameController.NumberOfObjectsWithType(FlyingObject.ObjectType.Enemy) < 3)
        {
            newFlyingObject = Instantiate(enemyPrefab, new Vector3(), Quaternion.identity) as GameObject;
            isCollidable = gameController.deltaMulti == 1.0f;
        }
        else if (UnityEngine.Random.value > 0.8f && gameController.NumberOfObjectsWithType(FlyingObject.ObjectType.Powerup) < 1)
        {
            newFlyingObject = Instantiate(powerupPrefab, new Vector3(), Quaternion.identity) as GameObject;
        }
        else
        {
            newFlyingObject = Instantiate(scoresPrefab, new Vector3(), Quaternion.identity) as GameObject;
        }


        FlyingObject flyingComponent = newFlyingObject.GetComponent<FlyingObject>();
        // Random angle, speed delta from 1.0 to 1.25, orbit MAX_VISIBLE_ORBITS - 2.
        flyingComponent.SetInitialData(
            UnityEngine.Random.value * 2*Mathf.PI,
            gameController.playerAngleSpeed,
            UnityEngine.Random.Range(1.0f,1.25f),
            GameController.MAX_VISIBLE_ORBITS-2,
            gameController.orbits[GameController.MAX_VISIBLE_ORBITS-2]
        );

        flyingComponent.angleSpeedMulti = gameController.objectAngleSpeedMulti;
        flyingComponent.collidable = isCollidable;

        newObject.Add(newFlyingObject);
        return newObject;
    }

    /// <summary>
    /// Current row in SequenceGeneration and how many rows to cycle; ChangeAttackStage sets both
    /// when it enters a figure stage.
    /// </summary>
    int figuresGenerationNow = 0;
    int figuresGenerationMax = 0;

    List<GameObject> GenerateFiguresSequence() 
    {
         // Wraps to row 0 at the maximum; with the maximum still 0, every call uses row 0.
         if (figuresGenerationNow >= figuresGenerationMax) {
             figuresGenerationNow = 0;
         }

        int count = SequenceGeneration[figuresGenerationNow, 0];
        FlyingObject.ObjectType type = (FlyingObject.ObjectType)SequenceGeneration[figuresGenerationNow, 1];

        // The angle step is 360 / count degrees in radians: count 4 gives π/2, placing objects at
        // 45, 135, 225 and 315 degrees on orbit MAX_VISIBLE_ORBITS - 4.
        List<GameObject> gObject = GenerateObjects(count, type, GameController.MAX_VISIBLE_ORBITS - 4, 0, Mathf.PI / 4, 0.3f, Mathf.PI / 180 * (360f / count));

        figuresGenerationNow++;
        return gObject;
    }

    List<GameObject> GenerateAlmostPositiveObject()
    {
        float currentSpawn = enemySpawnChance;
        // The enemy chance drops to a third for this one spawn, for example 0.8 to about 0.27, and
        // is restored afterwards.
        enemySpawnChance /= 3.0f;

        List<GameObject> newObject = GenerateRandomObject();

        enemySpawnChance = currentSpawn;

        return newObject;
    }

    List<GameObject> GenerateObjects()
    {
        List<GameObject> newObject = GenerateObjectsWithAgression(generationType);

        float nextGenerationInterval = 0.0f;

        // A beat count: level 1 gives 3 beats, level 3 gives 2, and level 5 and above give 1.
        var deltaTime = 3f - 0.5f * Mathf.Min(gameController.level - 1, 4);
        switch (generationType)
        {
            case ObjectGenerationType.RainbowUnihorn:
                nextGenerationInterval = GameController.ONE_BEAT_TIME;
                break;
            case ObjectGenerationType.Figures345:
            case ObjectGenerationType.Figures456:
                nextGenerationInterval = GameController.ONE_BEAT_TIME * 6;
                break;
            default:
                nextGenerationInterval = GameController.ONE_BEAT_TIME * deltaTime;
                break;
        }

        generationTimeInterval = nextGenerationInterval;

        return newObject;
    }


    List<GameObject> GenerateObjectsWithAgression(ObjectGenerationType generationType)
    {
        Debug.Log("GenerateObjectsWithAgression - " + generationType);
        switch (generationType) 
        {
            case ObjectGenerationType.Normal:
                // From level 3, on a level that is not reversed and with fewer than 2 enemies
                // present, a 30% roll swaps the single object for a figure.
                if (gameController.level >= 3
                    && !gameController.IsThisLevelReversed()
                    && gameController.NumberOfObjectsWithType(FlyingObject.ObjectType.Enemy) < 2 
                    && UnityEngine.Random.value > 0.7f)
                {
                    return GenerateRandomFigure();
                }

                return GenerateRandomObject();
            case ObjectGenerationType.Agressive4X1:
                return GenerateAgressiveObjectNx1(4);
            case ObjectGenerationType.Agressive3X1:
                return GenerateAgressiveObjectNx1(3);
            case ObjectGenerationType.Agressive2X1:
                return GenerateAgressiveObjectNx1(2);
            case ObjectGenerationType.RainbowUnihorn:
                return GenerateAlmostPositiveObject();
            case ObjectGenerationType.Figures345:
            case ObjectGenerationType.Figures456:
                return GenerateFiguresSequence();
            // Any other value, Total included, returns null, which Update hands to AddGameObjects
            // as it is.
            default: 
                return null;
        }
    }

}
