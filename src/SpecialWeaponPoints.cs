using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This mirrors the shared asset's points onto a per-player slider, switching the fill sprite when
/// the bar is full.
/// </summary>
public class SpecialWeaponPoints : MonoBehaviour
{
    [Tooltip("The current amount of points the player has.")]
    public int currentPoints;

    [Tooltip("Bool that states that the player has enough points to use their special.")]
    public bool hasEnough;

    [Tooltip("The max amount of points needed for the player to use a special weapon.")]
    public int maxPointsNeeded;

    [Tooltip("Reference to the Special Weapon Point System that is in this script. Please drag and drop the correct scriptable into this slot.")]
    public SpecialWeaponPointsScriptable SWPS;
    
    public Transform fillarea;
    public Sprite SWPfull;
    public Sprite SWPempty;

    [Tooltip("Set this string to the tag of the collider that you want this player to reference. This tag MUST be the EXACT SAME as the tag in the inspector for the UI to work. Please triple check your spelling and caps.")]
    public string sliderTag;

    [Tooltip("Reference to the special slider.")]
    [HideInInspector]
    public Slider slider;

    /// <summary>
    /// The parent's tag picks both the slider (tag plus " UI") and the sprites under
    /// Resources/Sprites.
    /// </summary>
    void Start()
    {
        //Sets current points to 0 from the scriptable object that needs to be revaluated
        SWPS.currentPoints = 0;
        //Sets the string to the parent game object from this object. It will set the slider this player uses dependent on who the parent object tag is.
        string playerTag  = transform.parent.tag;
        //Sets the slider of the player. It will grab the slider by its tag, dependent on the players tag, so if player 1 it will grap the player 1 slider.
        slider = GameObject.FindGameObjectWithTag(playerTag + " UI").GetComponent<Slider>();
        //Sets the slider max to the max amount the player needs.
        slider.maxValue = maxPointsNeeded;
        //The player at game start will not have special because they will not have enough point. They will need to gain more points.
        hasEnough = false;
        //Sets the sprite depening on the game object tag.
        SWPfull = Resources.Load<Sprite>("Sprites/" + playerTag + "_Special_Full");
        SWPempty = Resources.Load<Sprite>("Sprites/" + playerTag + "_Special_Bar");       

        // The slider hierarchy must contain Border/Fill, or fillarea stays null and Update throws.
        Transform backgroundarea = slider.transform.Find("Border");
        
        fillarea = backgroundarea.transform.Find("Fill");
        // These checks run after SWPS and slider have already been dereferenced above, so a
        // missing one throws before its log line.
        if (SWPS == null)
            Debug.LogError("There is no SWPS Object assigned to hold the points for this player, " + gameObject.transform.parent.name + ". Please assign a SWPS, SpecialWeaponPointsScriptable, to player " + gameObject.transform.parent.name + " to get rid of this error. For help contact Evtetix A. over discord.");
        if (maxPointsNeeded == 0)
            Debug.LogError("The current amount of points needed for this player, " + gameObject.transform.parent.name + ", is currently 0. If you do not want the ability to use a special infinitly than please set the maxPointsNeeded for " + gameObject.transform.parent.name + " to a value greater than 0. For help contact Evtetix A. over discord.");        
        if (slider == null)
            Debug.LogError("This player, " + gameObject.transform.parent.name + ", current does not have it's assigned slider. Please double check your spelling in the SliderTag that the spelling is right. Also check to make sure that " + gameObject.transform.parent.name + " slider is in the scene. For help contact Evtetix A. over discord.");
        if (fillarea == null)
            Debug.LogError("no Fill area found");        
        if (SWPfull == null)
            Debug.LogError("no SWPfull");        
        if (SWPempty == null)
            Debug.LogError("no SWPempty");
	}

    void Update()
    {
        //If the local currentPoints variable is the same as the scriptables currentPoints variable then just return and keep goging
        if(currentPoints == SWPS.currentPoints)
            return;
        //else set the current points to the points that are stored in the scriptable and keep goging
        currentPoints = SWPS.currentPoints;

        // The local copy is clamped to the maximum. The asset's own value is left unclamped.
        if (currentPoints > maxPointsNeeded)
        {
            currentPoints = maxPointsNeeded;
        }

        
        //Setst the local pointer to the scriptable pointer. This ensures that as we add more points they will populate the required changes.
        //if we have enough points and need to update the ui then use this if statement

        if (slider != null)
        {
            slider.value = currentPoints;
        }
        // When maxPointsNeeded is 0, any value counts as full.
        if(currentPoints >= maxPointsNeeded)
        {
            hasEnough = true;
            fillarea.GetComponent<Image>().sprite = SWPfull;
        }
        else //if the currentpoints arent over the requirment, than the point will reset.
        {
            fillarea.GetComponent<Image>().sprite = SWPempty;
            hasEnough = false;
        }            
    }

    public void SpecialWeaponCall()
    {
        if(hasEnough == true)
        {
            Debug.Log("Called Special Weapons");
            // Zeroing the asset makes the next Update see a change and redraw the bar as empty.
            SWPS.currentPoints = 0;
            hasEnough = false;
            fillarea.GetComponent<Image>().sprite = SWPempty;
        }
    }
	/// <summary>
	/// This does not swap the sprite. The next Update redraws the bar only if the stored points
	/// were not already 0.
	/// </summary>
	public void SpecialWeaponPointReset()
	{
        SWPS.currentPoints = 0;
		hasEnough = false;
	}
}
