/*
 * Runs a boss as a per-frame state machine. Update first lets the current phase set the range of
 * attack numbers, then runs the update for the current attack. IdleUpdate counts secondsLeftToWait
 * down and, at zero, rolls a number in that range to choose the next attack, then restarts the
 * countdown. Each attack update waits out that same countdown again, runs its own timers across
 * frames and, when finished, resets its state, restarts the countdown and returns to Idle. The
 * attacks share only secondsLeftToWait and waitTime, and each must leave its own timers at their
 * start values for its next use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Location of this script is 
///		Scripts
///			> Scrapped_Scene_Scripts
///				> StardustDestroyerAttacks
/// </summary>
public class StardustDestroyerAttacks : MonoBehaviour
{
	[Header("Idle Vars")]
	[Tooltip("The amount of time in seconds the boss should wait from idle to a new attack." +
		"This should give the animations enough time to player before the attack plays.")]
	public float waitTime = 5f;
	[Tooltip("The lowest value that will be passed into the random number generator to pick an attack.")]
	[SerializeField]
	private int lowestAttackRandom = 1;
	[Header("General Vars")]
	[Tooltip("The current phase of the Boss. Certain phases only allow certain attack to have the chance to be picked.")]
	public BossPhase currentPhase;
	[Tooltip("The current attack that was picked for the boss.")]
	public Attacks currentAttack;
	// The available attacks the Boss can perform.
	public enum Attacks
	{
		Idle,
		MissleSwarm,
		ChinGun,
		BeamLaser
	}
	public enum BossPhase
	{
		PhaseOne,
		PhaseTwo
	}
	[Tooltip("The equiavlate of currentTime and the countdown. Value must be reset after hitting 0 or activating code.")]
	public float secondsLeftToWait;
	[SerializeField]
	private int highestAttackRandom;
	#region MissleSwarm Variables
	[Header("Missle Swarm Vars")]
	[Tooltip("Please Assign the missle prefab here.")]
	public GameObject missle;
	[Tooltip("Please assign the spot at which the missles should launch from.")]
	public Transform missleSpawnPoint;
	[Tooltip("Please assign the amount of missles you want in the first wave. 1 is automatically added in the next phase.")]
	public int missleAmount;
	[Tooltip("The time before the missles start going towards the players.")]
	private float timeToWait = 0.25f;
	[Tooltip("How fast are missles going. This var is measured in float.")]
	public float missleSpeed;
	/// <summary>
	/// Counts down from timeToWait once the swarm is spawned. The swarm is sent only on a frame
	/// where this is below zero and a Player-tagged object exists.
	/// </summary>
	private float wait;
	// The missles of the current swarm, launched and waiting to be sent towards the player.
	private List<Rigidbody> swarm = new List<Rigidbody>();
	#endregion
	#region Chin Gun Variables
	[Header("Chin Gun Vars")]
	[Tooltip("The bullet prefab being used by the Destroyer's Chin Gun.")]
	public GameObject bulletPrefab;
    [Tooltip("The list of players currently able to targeted when Chin Gun is selected as the Destroyer's next attack.")]
    private List<PlayerController> targetablePlayers = new List<PlayerController>();
    [Tooltip("The player selected to fired at by the Chin Gun")]
    private PlayerController targetedPlayer;
	[Tooltip("Where the bullets of the Chin Gun come from. Uses XYZ coordinates.")]
	public Transform bulletSpawnPoint;
	[Tooltip("The amount of time in seconds that it takes after a target has been selected before the gun fires. (TELEGRAPH TIME)")]
	public float chinGunTargetingTime = 0.45f;
	[Tooltip("Time in seconds that the Destroyer needs before it can fire.")]
	private float currentTimeUntilFire;
	[Tooltip("Number of bullets fired per Destroyer Chin Gun Attack")]
	public int chinGunBulletCount = 2;
	[Tooltip("Force direction of the bullets fired by Chin Gun")]
	Vector3 chinGunBulletForce;
	[Tooltip("Speed multiplier of the bullets fired by Chin Gun")]
	public float chinGunBulletSpeed = 5f;
	[Tooltip("The time in-between bullets fired between the Chin Gun, effectively the space between bullets.")]
	public float chinGunBulletTimeSpacing = 0.5f;
	[Tooltip("Current wait time before next bullet.")]
	float currentTimeBeforeNextBullet;
	// Bullets fired so far in the current Chin Gun Attack.
	int chinGunBulletsFired;
    #endregion
    #region Laser Beam
    [Header("Laser Beam Vars")]
    [Tooltip("How wide is the laser line?")]
    public float laserWidth = 0.2f;
    [Tooltip("How long will the laser be firing at the player. This time is measured as a float.")]
	public float laserTimeUp;
	[Tooltip("The current amount of time that the laser still has up. ")]
	private float currentTime;
	[Tooltip("An array of all the gameObjects the Raycast has hit.")]
	private RaycastHit[] hits; 
	[Tooltip("The max amount of distance that the damage ray will go.")]
	public float maxDistance;
	[Tooltip("Where does the laser line Start.")]
	public Transform startPoint;
	[Tooltip("Where does the laser line End.")]
	public Transform endPoint;
	[Tooltip("Reference to the line Renderer needed for the visuals. ")]
	private LineRenderer laserLine;
	#endregion

	// Start is called before the first frame update
	void Start()
    {
		// Both timers start full, so the first swarm and the first beam get their whole durations.
		wait = timeToWait;
		currentTime = laserTimeUp;
		// The Line Renderer is looked up only on this GameObject, not on its children.
		laserLine = GetComponent<LineRenderer>();

		if (laserLine == null)
		{
			Debug.LogError($"There is currently no Line Renderer component on {gameObject.name}. Add a Line Renderer to {gameObject.name} to resolve this error.");
		}
		else
		{
			// Both ends get the same width, so the beam is drawn as a line of even thickness.
			laserLine.startWidth = laserWidth;
			laserLine.endWidth = laserWidth;
		}
	}

    // Update is called once per frame
    void Update()
    {

		#region Figuring out The Phase to know available attacks
		// The phase runs first so that a roll in IdleUpdate on this same frame uses this phase's
		// range.
		if (currentPhase == BossPhase.PhaseOne)
		{
			PhaseOneUpdate();
		}
		else if (currentPhase == BossPhase.PhaseTwo)
		{
			PhaseTwoUpdate();
		}
		#endregion

		// This region will return whatever the current attack is
		#region Checking what should be called
		// If idle, wait until its old code was recalled and did said waiting, whether that be through idle or the attack is over
		if (currentAttack == Attacks.Idle)
		{
			// Only one attack update runs per frame, chosen by currentAttack.
			IdleUpdate();
		}
		// If missle swarm wait until idle signals attack is over.
		else if (currentAttack == Attacks.MissleSwarm)
		{
			MissleSwarmUpdate();
		}
		else if (currentAttack == Attacks.ChinGun)
		{
			ChinGunUpdate();
		}
		else if (currentAttack == Attacks.BeamLaser)
		{
			BeamLaserUpdate();
		}
		#endregion

	}

	#region Phase Updates
	/// <summary>
	/// This code should run when the boss is in Phase One. Put code that needs to be run for this Phase only.
	/// </summary>
	public void PhaseOneUpdate()
	{
		// The roll gives 1 or 2, so only MissleSwarm and ChinGun can be picked in this phase.
		lowestAttackRandom = 1;
		highestAttackRandom = 2;
	}
	/// <summary>
	/// This code should run when the boss is in Phase Two. Put code that needs to be run for this Phase only.
	/// </summary>
	public void PhaseTwoUpdate()
	{
		lowestAttackRandom = 1;
		// The roll gives 1, 2 or 3, which adds BeamLaser to the choices.
		highestAttackRandom = 3; // There are 3 attacks for this boss. The range goes from 1 to 3 and the Boss Idle should not be included.
	}
    #endregion

    /// <summary>
    /// Picks the next attack once the countdown has run out.
    /// </summary>
    public void IdleUpdate()
	{
		if (secondsLeftToWait <= 0)
		{
			// The integer Random.Range excludes its max, hence the + 1. For example, phase two
			// calls Range(1, 4) and gets 1, 2 or 3.
			switch (Random.Range(lowestAttackRandom, highestAttackRandom + 1))
			{
				case 1:
					currentAttack = Attacks.MissleSwarm;
					break;
				case 2:
					currentAttack = Attacks.ChinGun;
					break;
				case 3:
					currentAttack = Attacks.BeamLaser;
					break;
			}
			// The countdown restarts right after the pick, and the chosen attack waits it out
			// before acting.
			secondsLeftToWait = waitTime;
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// When you are in the current phase, this will update and return the Missle Attack.
	/// </summary>
	public void MissleSwarmUpdate()
	{
		// Until the wind-up ends, no missiles exist.
		if (secondsLeftToWait <= 0)
		{
			// If Phase One
			if (currentPhase == BossPhase.PhaseOne)
			{
				// For missle amount not yet launched in this swarm
				for (int i = swarm.Count; i < missleAmount; i++)
				{
					// Make an instantiated copy and a storage for the rigidbody
					GameObject missleStorage = Instantiate(missle, missleSpawnPoint);
					// Instantiating with a parent places each missile at missleSpawnPoint as its
					// child. The prefab needs a Rigidbody, because the result is used without a
					// null check.
					var missleStorageFall = missleStorage.GetComponent<Rigidbody>();
					// Then add a force to it
					missleStorageFall.AddForce(missleSpeed * Time.deltaTime * Vector3.up);
					swarm.Add(missleStorageFall);
				}
				// Wait for timeToWait and if you hit 0, and for a player to aim at
				if (wait < 0 && GameObject.FindGameObjectWithTag("Player"))
				{
					// Send missles down, towards the player
					Vector3 playerPosition = GameObject.FindGameObjectWithTag("Player").transform.position;
					foreach (Rigidbody missleStorageFall in swarm)
					{
						// Velocity is zeroed first so that only the impulse sets the motion. Each
						// missile then heads straight at where the player stood on this frame,
						// with a velocity change of missleSpeed divided by its mass.
						missleStorageFall.velocity = Vector3.zero;
						missleStorageFall.AddForce((playerPosition - missleStorageFall.position).normalized * missleSpeed, ForceMode.Impulse);
					}
					// Emptying the list makes the next swarm spawn a full set. The launched
					// missiles stay in the scene.
					swarm.Clear();
					// Reset Wait
					wait = timeToWait;
					// Reset waiting for boss timer
					secondsLeftToWait = waitTime;
					// The swarm goes back to Idle only on the frame it is sent.
					currentAttack = Attacks.Idle;
				}
				else
				{
					// While waiting, or while no Player-tagged object exists, the missiles stay
					// spawned and wait keeps falling. Once a player appears, the missiles launch
					// on that frame.
					wait -= Time.deltaTime;
				}
			}
			// If not Phase One
			else
			{
				// Same steps as phase one, but the spawn loop tops the swarm up to missleAmount +
				// 1.
				for (int i = swarm.Count; i < missleAmount+1; i++)
				{
					GameObject missleStorage = Instantiate(missle, missleSpawnPoint);
					var missleStorageFall = missleStorage.GetComponent<Rigidbody>();
					missleStorageFall.AddForce(missleSpeed * Time.deltaTime * Vector3.up);
					swarm.Add(missleStorageFall);
				}
				if (wait < 0 && GameObject.FindGameObjectWithTag("Player"))
				{
					Vector3 playerPosition = GameObject.FindGameObjectWithTag("Player").transform.position;
					foreach (Rigidbody missleStorageFall in swarm)
					{
						missleStorageFall.velocity = Vector3.zero;
						missleStorageFall.AddForce((playerPosition - missleStorageFall.position).normalized * missleSpeed, ForceMode.Impulse);
					}
					swarm.Clear();
					wait = timeToWait;
					secondsLeftToWait = waitTime;
					currentAttack = Attacks.Idle;
				}
				else
				{
					wait -= Time.deltaTime;
				}
			}
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// When you are in the current phase, this will update and return the Chin Gun Attack.
	/// </summary>
	public void ChinGunUpdate()
	{
		if (secondsLeftToWait <= 0)
		{
			// The target is chosen once per attack. It stays set across frames until the last
			// bullet, so the lookups below run only on the first active frame.
			if (targetedPlayer == null)
			{
				Debug.Log("Chin Gun Called");

				// Clear targetable players
				targetablePlayers.Clear();

				// Add players to the list of targetable players
				if(GameObject.FindGameObjectWithTag("p1"))
				{
					// Each of the tags p1 to p4 is looked up separately. GetComponentInChildren
					// finds the PlayerController on the tagged object or below it.
					targetablePlayers.Add(GameObject.FindGameObjectWithTag("p1").GetComponentInChildren<PlayerController>());
				}
				if (GameObject.FindGameObjectWithTag("p2"))
				{
					targetablePlayers.Add(GameObject.FindGameObjectWithTag("p2").GetComponentInChildren<PlayerController>());
				}
				if (GameObject.FindGameObjectWithTag("p3"))
				{
					targetablePlayers.Add (GameObject.FindGameObjectWithTag("p3").GetComponentInChildren<PlayerController>());
				}
				if (GameObject.FindGameObjectWithTag("p4"))
				{
					targetablePlayers.Add (GameObject.FindGameObjectWithTag("p4").GetComponentInChildren<PlayerController>());
				}

				// With no player to target, the attack is over
				if (targetablePlayers.Count == 0)
				{
					// With no tagged player, the attack ends without firing and restarts the
					// countdown, just as a finished attack would.
					secondsLeftToWait = waitTime;
					currentAttack = Attacks.Idle;
					return;
				}

				// Pick a player to target from the targetable players
				targetedPlayer = targetablePlayers[Random.Range(0, targetablePlayers.Count)];

				// Wait for "targeting processing time"
				currentTimeUntilFire = chinGunTargetingTime;
			}

			// The waits count down a frame at a time: first the targeting time, then the spacing after each bullet
			if (currentTimeUntilFire > 0)
			{
				// With the defaults, the sequence runs: 0.45 s aiming, bullet, 0.5 s, bullet, 0.5
				// s, then the reset. That puts the attack back at Idle about 1.45 s after
				// targeting.
				currentTimeUntilFire -= Time.deltaTime;
			}
			else if (currentTimeBeforeNextBullet > 0)
			{
				currentTimeBeforeNextBullet -= Time.deltaTime;
			}
			else if (chinGunBulletsFired < chinGunBulletCount)
			{
				// Instantiate a bullet
				GameObject chinGunBullet = Instantiate(bulletPrefab, bulletSpawnPoint);
				// The aim is taken from the target's position when each bullet spawns, so the
				// second bullet follows a player who moved after the first.
				chinGunBulletForce = targetedPlayer.transform.position - chinGunBullet.transform.position;
				var chinGunForceComponent = chinGunBullet.GetComponent<Rigidbody>();
				// Force mode makes the push depend on the bullet's mass, and on distance through
				// the unnormalized vector.
				chinGunForceComponent.AddForce(chinGunBulletForce * chinGunBulletSpeed, ForceMode.Force);
				chinGunBulletsFired++;

				// wait for the time in-between bullets spacing
				currentTimeBeforeNextBullet = chinGunBulletTimeSpacing;
			}
			else
			{
				// Clearing the target and the counter lets the next Chin Gun attack pick a fresh
				// player and fire the full count.
				targetedPlayer = null;
				chinGunBulletsFired = 0;
				secondsLeftToWait = waitTime;
				currentAttack = Attacks.Idle;
			}
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// When you are in the current phase, this will update and return the Laser Beam Attack.
	/// </summary>
	public void BeamLaserUpdate()
	{
		if (secondsLeftToWait <= 0)
		{
			// If the boss still needs to fire the laser
			if (currentTime > 0)
			{
				// Fire Laser and count down the time
				LightRay();
				// Damage and visuals are refreshed every frame the beam is up.
				LaserVisual();
				// The countdown runs in frame time. A laserTimeUp of 2 keeps the beam up for about
				// 2 seconds of frames.
				currentTime -= Time.deltaTime;
			}
			// If the boss is over firing the laser
			else
			{
				// Reset current time and secondsLeftToWait. Then make the boss idle.
				currentTime = laserTimeUp;
				// Resetting currentTime above lets the next Beam Laser fire for the full
				// laserTimeUp.
				secondsLeftToWait = waitTime;
				currentAttack = Attacks.Idle;
			}
			
		}
		else
			secondsLeftToWait -= Time.deltaTime;
	}

	/// <summary>
	/// Core code behind the Beam Laser that is fired from the boss. This code is what does the damage and handles the cast sent from the boss.
	/// </summary>
	public void LightRay()
	{
		// Vector3.left turned into world space is the boss's own left. Scaling it by maxDistance
		// sets the length of the debug line, while the cast's reach comes from the maxDistance
		// argument.
		Vector3 direction = transform.TransformDirection(Vector3.left) * maxDistance;
		Debug.DrawRay(transform.position, direction, Color.red);
		// RaycastAll returns every collider along the ray, not only the first, so something in
		// front of a player does not block the hit.
		hits = Physics.RaycastAll(transform.position, direction, maxDistance);
		for (int i= 0; i < hits.Length; i++)
		{
			RaycastHit hit = hits[i];
			if (hit.transform.gameObject.GetComponent<LivePlayerData>() != null)
			{
				// SubtractLife runs once for each hit collider carrying LivePlayerData, on every
				// frame the beam is up.
				hit.transform.gameObject.GetComponent<LivePlayerData>().SubtractLife();
			}
			else
			{
				// Other colliders do not stop the beam
				continue;
			}
		}
	}

	/// <summary>
	/// The visual part of the firing laser portion of Stardust Destroyer. 
	/// </summary>
	public void LaserVisual()
	{
		// Update the positions of the laser
		laserLine.SetPosition(0, startPoint.position);
		// The line is drawn between startPoint and endPoint, which are set apart from the damage
		// ray. The beam's look and its hit area only match when those points lie along the boss's
		// left.
		laserLine.SetPosition(1, endPoint.position);
	}
}
