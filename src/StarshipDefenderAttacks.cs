/*
 * Runs a second boss as a per-frame state machine of the same shape. Update lets the current phase
 * set the attack roll range and whether the drop attack spawns enemies or objects, then calls the
 * update for the current attack. IdleUpdate waits out secondsLeftToWait, rolls an attack number
 * and restarts the countdown. Each attack waits that countdown again, acts, and hands control back
 * to Idle with a fresh countdown. Hit and Run spans several frames, keeping its side and warning
 * timer in fields until the car launches, while the drop attack does all its spawning in one
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Location of this script is 
///		Scripts
///			> Scrapped_Scene_Scripts
///				> StarshipDefenderAttacks
/// </summary>
public class StarshipDefenderAttacks : MonoBehaviour
{
	[Header("--General Vars--")]
	[Tooltip("The amount of time in seconds the boss should wait from idle to a new attack." +
		"This should give the animations enough time to player before the attack plays.")]
	public float waitTime = 5f;
	[Tooltip("The current phase of the Boss. Certain phases only allow certain attack to have the chance to be picked.")]
	public BossPhases currentPhase;
	[Tooltip("The lowest value that will be passed into the random number generator to pick an attack.")]
	[SerializeField]
	private int lowestAttackRandom = 3;
	[SerializeField]
	private int highestAttackRandom;
	[Tooltip("The current attack that was picked for the boss.")]
	public Attacks currentAttack;
	// The available attacks the Boss can perform.
	public enum Attacks
	{
		Idle,
		Clear,
		BigStomp,
		MiniStomp,
		HitandRun,
		DropEnemies,
		Turret
	}
	public enum BossPhases
	{
		PhaseOne,
		PhaseTwo,
		PhaseThree
	}
	[Tooltip("The equiavlate of currentTime and the countdown. Value must be reset after hitting 0 or activating code.")]
	public float secondsLeftToWait;
	#region Hit and Run Variables
	[Header("--Hit and Run Vars--")]
	[Tooltip("The spawner for the Hit and Run function on the left side of the screen.")]
	public GameObject leftCarSpawner;
	[Tooltip("The spawner for the Hit and Run function on the right side of the screen.")]
	public GameObject rightCarSpawner;
	[Tooltip("The car prefab being spawned out of the CarSpawners. " +
		"This is a normal car and should not explode and should damage the player when they are hit.")]
	public GameObject normalCar;

	[Tooltip("How quickly the car is shot by the spawner.")]
	public float carVelocity = 50000f;
	[Tooltip("A check to see the direction and velocity of the cars spawned out the spawner. This will be made private when it can.")]
	public Vector3 carSpeed;

	[Tooltip("The UI warning given to the player when the car is about to spawn from the left side.")]
	public Image leftSideWarning;
	[Tooltip("The UI warning given to the player when the car is about to spawn from the right side.")]
	public Image rightSideWarning;
	[Tooltip("The ideal amount of time that the UI will stay up to warn the player before the car is launched.")]
	public float uiTimeUp = 2f;
	[Tooltip("A current time var that counts down. When it hits 0 something should active and the timer should be reset.")]
	public float uiCurrentTime;
	[Tooltip("The amount of times that the UI will 'blink' or 'flash' before the car is launched the the warning finishes." +
		"This will most likly get deleted as it is not currently in use.")]
	public int numOfFlash = 5;
	// The side of the current hit and run, 0 until it is picked.
	private int hitAndRunSide;
	#endregion

	#region Enemy and Object Drop Variables
	[Header("--Enemy Drop and Object Drop Vars--")]
	[Tooltip("If FALSE, play OBJECT DROP instead since they are the same thing.")]
	public bool isEnemyDrop;
	#endregion

	#region Object Drop Variables
	[Header("--Object Drop Vars--")]
	[Tooltip("What type of objects should have the chance to drop?")]
	public List<GameObject> objectsToDrop;
	[Tooltip("Where are objects spawning.")]
	public List<Transform> spawnLocations;
	#endregion

	#region Enemy Drop Variables
	[Header("--Enemy Drop Vars--")]
	[Tooltip("List of enemies that the Starship Defender can spawn by grabbing them with its magnet.")]
	public List<GameObject> spawnableEnemies;
	[Tooltip("Number of enemies spawned per \"Spawn Enemies\" attack. 3 by default, maxes at 4.")]
	public int enemiesPerAttack = 3;
	[Tooltip("Time in seconds that the Starship needs to grab enemies from behind itself.")]
	public float pickupTime;

	// Stores the enemy prefabs selected from the spawnableEnemies list for the next "Spawn Enemies" attack.
	private GameObject[] enemiesToSpawn;

	[Tooltip("Is the number of enemies per attack random?")]
	public bool randomEnemyCount;
	// Where the enemies will spawn for the "Spawn Enemies" attack.
	private Transform[] enemyTransforms;

	// Maximum number of enemies per attack. Not tunable by designers.
	private const int MAXENEMYPERATTACK = 4;
	#endregion

	private void Start()
	{
		// Fixed along x. carVelocity 50000 gives an impulse of (50000, 0, 0).
		carSpeed = new Vector3(carVelocity, 0f, 0f);
		// Clamped only once here. A value raised above 4 later is not clamped again.
		if (enemiesPerAttack > MAXENEMYPERATTACK)
			enemiesPerAttack = MAXENEMYPERATTACK;
	}

	/// <summary>
	/// The phase update runs first, so an attack picked or a drop made this frame uses this phase's
	/// range and drop mode.
	/// </summary>
	void Update()
    {
		#region Phase Specific Updates
		// If the boss is in phase one
		if (currentPhase == BossPhases.PhaseOne)
		{
			// Call the phase specific update
			PhaseOneUpdate();
		}
		// If the boss is in phase two
		else if (currentPhase == BossPhases.PhaseTwo)
		{
			PhaseTwoUpdate();
		}
		// If the boss is in phase three
		else if (currentPhase == BossPhases.PhaseThree)
		{
			PhaseThreeUpdate();
		}
        #endregion

		// If the next attack to be used is the idle attack call the IdleUpdate
		if (currentAttack == Attacks.Idle)
		{
			IdleUpdate();
		}
		// If the next attack to be used is the Clear Screen Attack call the Clear Screen Update
		else if (currentAttack == Attacks.Clear)
		{
			ClearUpdate();
		}
		// If the next attack to be used is the Big Stomp Attack call the Big Stomp Update
		else if (currentAttack == Attacks.BigStomp)
		{
			BigStompUpdate();
		}
		// If the next attack to be used is the Mini Stomp Attack call the Mini Stomp Update
		else if (currentAttack == Attacks.MiniStomp)
		{
			MiniStompUpdate();
		}
		// If the next attack to be used is Hit and Run Attack call the Hit and Run Update
		else if (currentAttack == Attacks.HitandRun)
		{
			HitandRunUpdate();
		}
		// If the next attack to be used is Enemy Drop Attack call the Enemy Drop Update
		else if (currentAttack == Attacks.DropEnemies)
		{
			EnemyDropUpdate();
		}
		// If the next attack to be used is Turret Attack call the Turret Update
		else if (currentAttack == Attacks.Turret)
		{
			TurretUpdate();
		}
    }

    #region Phase Updates
    /// <summary>
    /// When the boss is in phase one this code is used.
    /// </summary>
    public void PhaseOneUpdate()
    {
        // Start the lowest bound attack variable
        lowestAttackRandom = 3;
		// Start the high bound attack variable
		highestAttackRandom = 5;
		// Make sure this attack is not selectable before it needs to be.
		isEnemyDrop = false;
	}
    /// <summary>
	/// When the boss is in phase two this code is used.
	/// </summary>
	public void PhaseTwoUpdate()
    {
        // Start the lowest bound attack variable
        lowestAttackRandom = 4;
		// Start the high bound attack variable
		highestAttackRandom = 6;
        // Make sure this attack is not selectable before it needs to be.
		isEnemyDrop = false;
	}

    /// <summary>
	/// When the boss is in phase three this code is used.
	/// </summary>
	public void PhaseThreeUpdate()
    {
        // Start the lowest bound attack variable
        lowestAttackRandom = 3;
		// Start the high bound attack variable
		highestAttackRandom = 5;
        // Allow the starship to do Enemy Drop if isEnemyDrop is true.
		isEnemyDrop = true;
	}
    #endregion

    #region Attack Updates
    /// <summary>
    /// Picks the next attack once the countdown has run out.
    /// </summary>
    public void IdleUpdate()
    {
		// Phases one and three roll 3, 4 or 5, which gives Mini Stomp, Hit and Run or Drop
		// Enemies. Phase two rolls 4, 5 or 6, which gives Hit and Run, Drop Enemies or Turret.
		// Clear and Big Stomp fall in no phase's range.
		if (secondsLeftToWait <= 0)
		{
			// The highest attack random value + 1 since
			// Random.Range does not include the end of the value. 
			switch (Random.Range(lowestAttackRandom, highestAttackRandom + 1)) // Verbally I would say, "When you get a random number do this."
			{
				#region Usable Cases/Attacks
				// Each Case is a different attack. Only 3 through 6 are selectable.
				// Case 3 is Mini Stomp
				case 3:
                    currentAttack = Attacks.MiniStomp;
					break;
				// Case 4 is Hit and Run
				case 4:
					currentAttack = Attacks.HitandRun;
					break;
				// Case 5 is Drop Enemies
				case 5:
					currentAttack = Attacks.DropEnemies;
					break;
				// Case 6 is Turret
				case 6:
					currentAttack = Attacks.Turret;
					break;
				#endregion
			}
			// With waitTime 5, the attack just picked acts about 5 seconds after this.
			secondsLeftToWait = waitTime; // Reset the countdown timer.
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// The code that is active when the boss is using the hit and run attack.
	/// </summary>
	public void HitandRunUpdate()
	{
		// The wind-up must end before any side is picked or any warning shows.
		if (secondsLeftToWait <= 0)
		{
            Debug.Log("Hit and Run called");

			// Each hit and run picks its side once and warns on it for uiTimeUp before the launch
			if (hitAndRunSide == 0)
			{
				// The integer Random.Range excludes its max, so this gives 1 for the left side or
				// 2 for the right.
				hitAndRunSide = Random.Range(1, 3);
				// The warning timer is filled only here, when a new side is picked, so it is not
				// refilled mid-warning on later frames.
				uiCurrentTime = uiTimeUp;
			}
            switch (hitAndRunSide)
            {
                #region Left Side case
                case 1:
					Debug.Log("Called case 1 for Hit and Run");

					// The warning is cleared before the car spawns, so the red image and the car
					// never show together.
					if (uiCurrentTime <= 0)
					{
						leftSideWarning.color = Color.clear;
						// Storing the car that should be spawned, using Instantiate because the number of cars shouldn't be limited nor a set amount,
						// as well as getting its rigidbody for adding an explosive force for fun visuals.
						var carStorage = Instantiate(normalCar, leftCarSpawner.transform/* Position on the level where the car will spawn from */);
						// Adding force to the car.
						carStorage.GetComponent<Rigidbody>().AddForce(carSpeed, ForceMode.Impulse);
						if (secondsLeftToWait <= 0 && uiCurrentTime <= 0)
						{
							leftSideWarning.color = Color.clear;
							// Every Hit and Run field is reset so the next Hit and Run rolls a new
							// side and gets a full warning.
							secondsLeftToWait = waitTime;
							uiCurrentTime = uiTimeUp;
							hitAndRunSide = 0;
							currentAttack = Attacks.Idle;
						}
                    }
					else
					{
                        // Each frame counts the timer down and paints the chosen side red while
                        // clearing the other, so only one warning shows at a time.
                        uiCurrentTime -= Time.deltaTime;
                        leftSideWarning.color = Color.red;
						rightSideWarning.color = Color.clear;
                    }
					break;
                #endregion

                #region Right Side case
                case 2:
					Debug.Log("Called case 2 for Hit and Run");

					// The right side mirrors the left, with the opposite impulse.
					if (uiCurrentTime <= 0)
					{
						rightSideWarning.color = Color.clear;
						// Storing the car that should be spawned, using Instantiate because the number of cars shouldn't be limited nor a set amount, 
						// as well as getting its rigidbody for adding an explosive force for fun visuals.
						var carStorage = Instantiate(normalCar, rightCarSpawner.transform/* Position on the level where the car will spawn from */);
						// Adding force to the car.
						carStorage.GetComponent<Rigidbody>().AddForce(-carSpeed, ForceMode.Impulse);
						if (secondsLeftToWait <= 0 && uiCurrentTime <= 0)
						{
							rightSideWarning.color = Color.clear;
							secondsLeftToWait = waitTime;
							uiCurrentTime = uiTimeUp;
							hitAndRunSide = 0;
							currentAttack = Attacks.Idle;
						}
					}
					else
					{
						// The same countdown as the left side, with the warning colors swapped.
						uiCurrentTime -= Time.deltaTime;
						rightSideWarning.color = Color.red;
						leftSideWarning.color = Color.clear;
					}
					break;
					#endregion

				#region Simultaneous Case
				case 3:
					Debug.Log("Called case 3 for Hit and Run");

                    // Storing the car that should be spawned, using Instantiate because the number of cars shouldn't be limited nor a set amount, 
                    // as well as getting its rigidbody for adding an explosive force for fun visuals.
                    var carStorage3 = Instantiate(normalCar, rightCarSpawner.transform/* Position on the level where the car will spawn from */);
					// Adding force to the car.
					carStorage3.GetComponent<Rigidbody>().AddForce(-carSpeed, ForceMode.Impulse);
                    break;
					#endregion
			}
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// The code that is active when the boss is using the big stomp attack.
	/// </summary>
	public void BigStompUpdate()
	{
		// Logs after the wind-up and returns to Idle without changing anything else in the scene.
		if (secondsLeftToWait <= 0)
		{
			Debug.Log("Big Stomp Called");
			secondsLeftToWait = waitTime;
			currentAttack = Attacks.Idle;
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// The code that is active when the boss is using the mini stomp attack.
	/// </summary>
	public void MiniStompUpdate()
	{
		// Logs after the wind-up and returns to Idle. The attack is otherwise a plain countdown.
		if (secondsLeftToWait <= 0)
		{
			Debug.Log("Mini Stomp Called");
			secondsLeftToWait = waitTime;
			currentAttack = Attacks.Idle;
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// The code that is active when the boss is using the boss's selected drop attack. This SHOULD be either 
	/// the enemy dropper or the object dropper.
	/// </summary>
	public void EnemyDropUpdate()
	{
		// Every spawn for the drop happens on the single frame the wind-up ends.
		if (secondsLeftToWait <= 0)
		{
			// isEnemyDrop was set by the phase update earlier this frame, so phases one and two
			// drop objects and phase three spawns enemies.
			if (!isEnemyDrop)
			{
				for (int i = 0; i < spawnLocations.Count; i++)
				{
					// Setting a var for the index of the object to drop
					int objectIndex;
					// Assigning the variable to a random number that should fall in between the List's max.
					objectIndex = Random.Range(0, objectsToDrop.Count/* The length of the list*/);
					// Spawning the object with the number provided randomly by the random number generator.
					GameObject droppedObject = Instantiate(objectsToDrop[objectIndex], spawnLocations[i]);
					// Gravity is turned off while the object is moved onto its spawn point and
					// detached, then turned back on. The object then falls from that exact point
					// as a free object.
					droppedObject.GetComponent<Rigidbody>().useGravity = false;
					droppedObject.transform.position = spawnLocations[i].position;
					// Detaching keeps the object from moving along with the spawn point.
					droppedObject.transform.parent = null;
					droppedObject.GetComponent<Rigidbody>().useGravity = true;
				}
			}
			else if (isEnemyDrop)
			{
				// The integer Random.Range excludes its max, so this gives 1 to 4 enemies.
				if (randomEnemyCount == true)
					enemiesPerAttack = Random.Range(1, MAXENEMYPERATTACK + 1);
				// Initialize arrays with the specified size equal to enemies per attack
				enemiesToSpawn = new GameObject[enemiesPerAttack];
				// Fresh arrays are made for each drop, sized to this drop's count, so 3 enemies
				// fill slots 0 to 2.
				enemyTransforms = new Transform[enemiesPerAttack];

				if (spawnableEnemies != null)
				{
					// Populate the sequential list of enemies to spawn with some of the enemies in the spawnable enemies list
					for (int i = 0; i < enemiesPerAttack; i++)
					{
						enemiesToSpawn[i] = spawnableEnemies[Random.Range(0, spawnableEnemies.Count)];
						// A new empty GameObject is made for each enemy as its drop point. Drop
						// points are not reused between drops.
						enemyTransforms[i] = new GameObject("Enemy Drop Point " + i).transform;
						// Points sit 0.5 apart along x starting at 0.25, all at y 0.8. Three
						// enemies land at x = 0.25, 0.75 and 1.25.
						enemyTransforms[i].position = new Vector3((0.25f + (i * 0.5f)), 0.8f, 0f);
					}

				}
				for (int i = 0; i < enemiesToSpawn.Length; i++)
				{
					// Each enemy spawns as a child of its drop point, at that point's position.
					Instantiate(enemiesToSpawn[i], enemyTransforms[i]);
				}
			}
			Debug.Log("EnemyDrop");
			// Both drop modes end the same way, so the attack lasts a single active frame.
			secondsLeftToWait = waitTime;
			currentAttack = Attacks.Idle;
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// The code that is active when the boss is using the clear attack.
	/// </summary>
	public void ClearUpdate()
	{
		// Logs after the wind-up and returns to Idle without any other effect.
		if (secondsLeftToWait <= 0)
		{
			Debug.Log("Clear called");
			secondsLeftToWait = waitTime;
			currentAttack = Attacks.Idle;
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// The code that is active when the boss is using the turret attack.
	/// </summary>
	public void TurretUpdate()
	{
		// Logs after the wind-up and returns to Idle. No turret is spawned here.
		if (secondsLeftToWait <= 0)
		{
			Debug.Log("Turret called");
			secondsLeftToWait = waitTime;
			currentAttack = Attacks.Idle;
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}
	#endregion
}
