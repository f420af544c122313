using UnityEngine;

/// <summary>
/// Automatic firing: holding isFiring fires at fireRate, draws from the magazine, and reloads on
/// empty.
/// </summary>
public class WeaponBehavior : MonoBehaviour
{
    public string fireSound;
     [Tooltip("This is a scriptable object slot. Please make sure to drop a Weapon in this slot. If you don't know how to make a scriptable object contact Jordan K. on discord")]
    public Weapon weaponType;

    [Tooltip("The location for where a bullet should spawn from an object.")]
    public GameObject bulletSpawn;

    [Tooltip("A reference to this player\'s particle system for the Muzzle flash. Please drag the right particle system into this place.")]
    public ParticleSystem muzzleFlash;

    [Tooltip("A check to see if a player is reloading or not. This is a bool value.")]
    public bool isReloading;

    [Tooltip("The amount of ammo currently in a player\'s gun. This is an int value.")]
    public int ammoCount;

    [Tooltip("Value is changed through the player controller")]
    public bool isFiring;

    [Tooltip("This is the reload time for the timer. Do not touch. Left public for UI.")]
    [HideInInspector]
    public float currentTime;

    [Tooltip("The random number for bullet spread in the x. No need to touch.")]
    private float ranSpreadX;

    [Tooltip("The random number for bullet spread in the y. No need to touch.")]
    private float ranSpreadY;

    [Tooltip("This is a timer value. Do not touch.")]
    private float nextFireTime;

    
    // Start is called before the first frame update
    void Start()
    {
        if(muzzleFlash == null){
            Debug.LogError("This player, " + gameObject.name + ", is currently missing their Muzzle Flash particle system. Please add a particle system for " + 
            gameObject.name + " to get rid of this error. For help contact Jordan K. over discord.");
        }

        if (weaponType == null){
            Debug.LogError("This player, " + gameObject.name + ", currently is missing their assigned weaponType. Please assign a weaponType to " + 
            gameObject.name + " to get ride of this error. For help contact Jordan K. over discord.");
        }

        //Sets the current time of the reload timer to what is set as the weapongame reload time.
        currentTime = weaponType.reloadTime;
        //Sets the current amount of ammo in the magazine to what it should be.
        ammoCount = weaponType.ammoAmount;
    }

    // Update is called once per frame
    void Update()
    {
        
        //Bool check. Only allows for player to shoot when fire is being pressed and after a certain object. 
        //Allows for us to not use getButtonDown and just allow for the weapon to shoot automatically.
        if(isFiring && Time.time >= nextFireTime){
            
            // The cooldown advances even when no shot fires, so a shot attempted while reloading
            // still waits a full interval. For example, a fireRate of 10 gives a 0.1 second gap.
            nextFireTime = Time.time + 1f / weaponType.fireRate;

            //Checking if the player is reloading or has bullets to shoot with.
            if(!isReloading && ammoCount > 0)
            {
                // A shotgun plays its sound only on the initial press, so held-down shots fire
                // silently.
                if(weaponType.weaponName == "Shotgun")
                {
                    if(GetComponent<PlayerController>().pressFired)
                    {
                        AudioManager.Instance.PlaySFX2D(weaponType.shotSound);
                    }
                }
                else
                {
                    AudioManager.Instance.PlaySFX2D(weaponType.shotSound);
                }
                BulletSpawn();
            }
        }

        //After the player reaches the value to reload, this checks if the player is reloading if so starts timer down and after a certain time reloads gun.
        if(isReloading){
            currentTime -= Time.deltaTime;
            if(currentTime <= 0){
                // Refills the magazine and resets the timer for the next reload.
                ammoCount = weaponType.ammoAmount;
                currentTime = weaponType.reloadTime;
            }
        }

        //When player runs out of ammo, reloading bool turns true.
        if(ammoCount <= 0){
            // Reload state is derived from ammo every frame, so setting isReloading from outside
            // is overwritten.
            isReloading = true;
        }
        else if(ammoCount > 0){
            isReloading = false;
        }
    }

    //This function allows for weapons to have a random spread based on what is currently known as the weapons specification.
    public void WeaponSpread(){
        //Creating a random number between the value of what weaponSpread has in the scriptable object.
        ranSpreadX = Random.Range(-weaponType.weaponSpread, weaponType.weaponSpread);
        // A Y spread is rolled but never applied; only the X rotation below uses spread.
        ranSpreadY = Random.Range(-weaponType.weaponSpread, weaponType.weaponSpread);
    }
    //This function allows for the bullet to shoot and to stay to a certain velocity. 
    public void BulletSpawn(){
        //Calls the weaponspread method to find out what random spread should be applied to the bullet.
        WeaponSpread();
        //Creates a GameObject and sets it to what the bullet item is.
        GameObject bullet = Instantiate(weaponType.bulletType.bulletPrefab, bulletSpawn.transform.position, bulletSpawn.transform.rotation);
        //Rotates the bullet with the random weaponSpread.
        bullet.transform.Rotate(ranSpreadX,0,0);
        //Gives the bullet a velocity for it to move in the correct way.
        bullet.GetComponent<Rigidbody>().AddForce(weaponType.bulletType.bulletSpeed * bullet.transform.forward);
        // Gives the bullet its owner's index so hits can be credited to the player.
        if (bullet.GetComponent<BulletBehavior>() != null){
           bullet.GetComponent<BulletBehavior>().firedByIndex = GetComponent<LivePlayerData>().index; 
        }else{
            Debug.LogError("No bullet behavior found", this);
        }
        //decreases ammo after every bullet spawn.
        ammoCount--;
        //This calls the the play on the particle system we get at the beginning.
        muzzleFlash.Play();
        
    }

    }
