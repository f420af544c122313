/*
 * Runs the boss attacks that other code starts through public calls: car charges announced by a
 * flashing warning, big and little stomps, enemy or turret spawning, and a reposition for an
 * object drop. The boss stands at one of three x stations in bossPositions, tracked by
 * currentPosition, and moveBoss slides it there over moveDuration seconds. The stomp and spawn
 * starters share stompCheck, so a new one is ignored while another is still moving the boss. Each
 * coroutine clears stompCheck once it has fired its animation trigger or started spawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Referenced docs: https://docs.unity3d.com/6000.2/Documentation/Manual/CoroutinesAndYield.html#:~:text=You%20can%20use%20StartCoroutine%20to%20pass%20IEnumerables%20as,method%20with%20the%20IEnumerator%20return%20type%20and%20execute%20your%20iterative%20logic%20there
public class DefenderEvents : MonoBehaviour
{
    //Generic Data
    [Header("Generic Data")]
    public Animator animator;
    /// <summary>
    /// These are the x coordinates of the boss stations. Stomps and spawns index them with 0 to 2,
    /// so at least three entries are needed.
    /// </summary>
    public float[] bossPositions = { -4.1f, -1.41f, 0.96f };
    /// <summary>
    /// This is an index into bossPositions and starts at the middle station. Coroutines update it
    /// so later moves can skip or avoid the current spot.
    /// </summary>
    public int currentPosition = 1;
    public float moveDuration = 1.5f;

    //Hit and Run Data
    [Header("Hit and Run Data")]
    [Tooltip("The spawner for the Hit and Run function on the left side of the screen.")]public GameObject leftCarSpawner;
    [Tooltip("The spawner for the Hit and Run function on the right side of the screen.")]public GameObject rightCarSpawner;
    [Tooltip("How quickly the car is shot by the spawner.")]public float carVelocity = 15f;
    [Tooltip("The car prefab being spawned out of the CarSpawners. This is a normal car and should not explode and should damage the player when they are hit.")]public GameObject normalCar;
    [Tooltip("The UI warning given to the player when the car is about to spawn from the left side.")]public RawImage leftSideWarning;
    [Tooltip("The UI warning given to the player when the car is about to spawn from the right side.")]public RawImage rightSideWarning;
    [Tooltip("The amount of times that the UI will 'blink' or 'flash' before the car is launched the the warning finishes. This will most likly get deleted as it is not currently in use.")]public int numOfFlash = 5;  
    [Tooltip("The speed that the UI will 'blink' or 'flash' before the car is launched the the warning finishes.")]public float flashLength;

    //Spawn Enemy Data
    [Header("Spawn Enemy Data")]
    public GameObject[] ballEnemies;
    public GameObject strikerBall;
    public GameObject[] enemyTypes;
    public Transform enemySpawnPoint;

    /// <summary>
    /// This is the number of enemies spawnEnemy creates, one every 0.75 seconds; zero spawns none.
    /// </summary>
    public int EnemyCount;
    /// <summary>
    /// This is an index into enemyTypes set by the calling starter: 0 for enemies, 1 for turrets.
    /// </summary>
    private int EnemyType;

    //Object Drop Data
    [Header("Object Drop Data")]
    public ObjectDropCarClear dropVehicle;
    public Rigidbody dropRb;

    //Coroutine instance
    private Coroutine stompCheck = null;

    public void HitAndRunStart(){
        // Integer Random.Range excludes the upper bound, so side is 1 or 2 with equal chance.
        int side = Random.Range(1, 3); 
        switch (side){ //Just for funsies :)
            case 1:
                Debug.Log("Called case 1 for Hit and Run");
                StartCoroutine(HitAndRunAttack(leftSideWarning, leftCarSpawner, carVelocity));
                break;
            case 2:
                Debug.Log("Called case 2 for Hit and Run");
                // The right spawner gets a negative speed, so the car drives the opposite way
                // along its right axis.
                StartCoroutine(HitAndRunAttack(rightSideWarning, rightCarSpawner, -carVelocity));
                break;

                //Joke case, should always spawn right side
            case 3:
                Debug.Log("Called case 3 for Hit and Run");
                Instantiate(normalCar, rightCarSpawner.transform);
            break;
        }
        
        
    }

    private IEnumerator HitAndRunAttack(RawImage warning, GameObject spawnPoint, float direction){
        if(warning != null){
            warning.gameObject.SetActive(true);
                int flashTimes = 0;
                float flashInterval = flashLength;
                // Each round shows red and then clear for the current interval, then shortens the
                // interval by a quarter. With flashLength 0.4 and five rounds, the intervals are
                // 0.4, 0.3, 0.225, about 0.169 and about 0.127, so the warning lasts about 2.44
                // seconds.
                while(flashTimes < numOfFlash){
                    warning.color = Color.red;
                    yield return new WaitForSeconds(flashInterval);

                    warning.color = Color.clear;
                    yield return new WaitForSeconds(flashInterval);
                    flashInterval = flashInterval*.75f;
                    flashTimes++;
                }  
        }
        if(warning != null)
            warning.gameObject.SetActive(false);

        // This short pause comes after the warning hides and before the car appears.
        yield return new WaitForSeconds(0.25f);    

        Debug.Log("Spawned car!");

        // Passing the spawner's transform creates the car as its child, placed relative to the
        // spawner.
        GameObject car = Instantiate(normalCar, spawnPoint.transform);

        car.GetComponent<CarBehavior>().speed = direction;
    }

    public void BigStompStart(){
        Debug.Log("Stomped with Big Stomp");
        // The null check ignores this call while another stomp or spawn coroutine still holds
        // stompCheck.
        if(stompCheck == null){
             stompCheck = StartCoroutine(startBigStomp());
            
        }
    }

    IEnumerator startBigStomp(){
        int middlePosition = 1;
        //since it needs to move to the middle, check if the boss isnt already in the middle
        if(currentPosition != middlePosition){
            // The coroutine waits for the slide to finish, so the stomp animation starts only once
            // the boss reaches the middle.
            yield return StartCoroutine(moveBoss(bossPositions[middlePosition]));
            currentPosition = middlePosition;
        }

        animator.SetTrigger("TriggerBigStomp");
        stompCheck = null;
    }

    public void LittleStompStart(){
        Debug.Log("Stomped with Little Stomp");
        if(stompCheck == null){
            stompCheck = StartCoroutine(startLittleStomp());
        }
    }

    IEnumerator startLittleStomp(){
        bool startCheck = true;
        int position = 0;

        // The loop draws 0 to 2 until the result differs from currentPosition, so the little stomp
        // lands at another station. For example, from station 1 it goes to 0 or 2.
        while(startCheck){
            position = Random.Range(0,3);
            if(currentPosition != position){
                startCheck = false;
                currentPosition = position;
            }
        }

        yield return StartCoroutine(moveBoss(bossPositions[position]));
        animator.SetTrigger("TriggerLittleStomp");
        stompCheck = null;
    }

    public void SpawnEnemiesStart(){
        if(stompCheck == null){
            EnemyType = 0;
            stompCheck = StartCoroutine(startSpawnEnemies());
        }
    }
    public void SpawnTurretStart(){
        if(stompCheck ==null){
            EnemyType = 1;
            stompCheck = StartCoroutine(startSpawnEnemies());
        }
    }

    /// <summary>
    /// Moves the boss to position 2, then starts spawnEnemy with the chosen EnemyType.
    /// </summary>
    IEnumerator startSpawnEnemies(){
        // Index 2 is the last station in bossPositions, where enemies and turrets are spawned.
        int positionNum = 2;
        if(currentPosition != positionNum){
            yield return StartCoroutine(moveBoss(bossPositions[positionNum]));
            currentPosition = positionNum;
        }
        // Spawning starts without being awaited and stompCheck is cleared right after, so another
        // attack can begin while enemies are still appearing.
        StartCoroutine(spawnEnemy());
        stompCheck = null;
    }

    IEnumerator spawnEnemy(){
        for(int i = 0; i < EnemyCount; i++){
            //Uses a simple array to hold multiple different enemy prefabs
            Instantiate(enemyTypes[EnemyType], enemySpawnPoint);
            yield return new WaitForSeconds(0.75f);
        }
        
    }

    /// <summary>
    /// A station different from the current one is picked the same way as in the little stomp.
    /// Unlike the stomps, this neither checks nor sets stompCheck and fires no animation.
    /// </summary>
    public void StartObjectDrop(){
        bool startCheck = true;
        int position = 0;

        while(startCheck){
            position = Random.Range(0,3);
            if(currentPosition != position){
                startCheck = false;
                currentPosition = position;
            }
        }

        StartCoroutine(moveBoss(bossPositions[position]));

    }

    private IEnumerator moveBoss(float position){
        Debug.Log("moving towards " + position.ToString());
        float elapsedTime = 0;
        Vector3 startingPosition = transform.position;
        Vector3 targetPosition = new Vector3(position, transform.position.y, transform.position.z);

        // The boss moves from its starting point toward the target by elapsed time over
        // moveDuration. With moveDuration 1.5 it is halfway after 0.75 seconds. Only x changes,
        // because y and z are taken from the start.
        while(elapsedTime < moveDuration){
            transform.position = Vector3.Lerp(startingPosition, targetPosition, (elapsedTime / moveDuration));
            elapsedTime+=Time.deltaTime;
            yield return null;
        }

        // The boss snaps to the exact target because the loop usually ends just short of full
        // interpolation.
        transform.position = targetPosition;

    }
}
