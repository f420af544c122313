using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Indices into attackSubstates that are allowed in one phase.
/// </summary>
[System.Serializable]
public class AttackPhase{
    public List<int> attackIndices;
}

public class BossCore : MonoBehaviour{
    [Tooltip("Animator assigned to the boss")]
    public Animator animator;
    public LoadingVolume load;
    [Tooltip("Enter trigger names for each boss attack")]
    public string[] attackSubstates;
    [Tooltip("Total health of boss")]
    public int totalHealth;
    [Tooltip("Delay between each attach, include time to perform attack in delay")]
    public float attackDelay;
    [Tooltip("2D list of attacks, length of this list determines amount of phase. For each phase, include the index of included attacks in the attackSubstates")]
    [SerializeField] public AttackPhase[] phaseAttacks;
    [Tooltip("current phase of boss, defaults to first phase")]
    [SerializeField] private int currentPhase = 1;

    public int PhaseChangeAttack;
    [Tooltip("Current health of boss")]
    public int currentHealth;
    [Tooltip("Health per phase, calculated by total health divided by # of phases")]
    [SerializeField] private int healthPerPhase;
    [Tooltip("Index of last boss attach, makes sure no duplicate attacks")]
    [SerializeField] private int lastAttackIndex = -1;
    private bool attacking = false;

    void Start(){
        currentHealth = totalHealth;
        load.used = true;
        int phaseCount = phaseAttacks.Length;
        // Integer division, e.g. 100 health over 3 phases gives 33 per phase.
        healthPerPhase = totalHealth / phaseCount;
        StartCoroutine(AttackRoutine());
    }
    

    IEnumerator AttackRoutine(){
        int lastPhase = 0;
        int attackNo = 0;

        // The first pass always plays PhaseChangeAttack because lastPhase starts at 0.
        while(currentHealth > 0){
            if(lastPhase == currentPhase){
                attackNo = ChooseAttack();
            }else{
                lastPhase = currentPhase;
                attackNo = PhaseChangeAttack;
                }
      
            animator.SetTrigger(attackSubstates[attackNo]);
            lastAttackIndex = attackNo;
            yield return new WaitForSeconds(attackDelay);
        }
    }

    /// <summary>
    /// Avoids repeating the previous attack unless it is the only one in the phase.
    /// </summary>
    int ChooseAttack()
    {
        // Get list of all attacks for the current phase
        List<int> availableAttacks = phaseAttacks[currentPhase -1].attackIndices;
        

        // Filter out the last used attack
        List<int> filteredAttacks = new List<int>();
        foreach (int attack in availableAttacks)
        {
            if (attack != lastAttackIndex)
                filteredAttacks.Add(attack);
        }

        // If no possble attacks, set to last attackl
        if (filteredAttacks.Count == 0)
            return lastAttackIndex;

        // Pick a random attack from remaining options
        return filteredAttacks[Random.Range(0, filteredAttacks.Count)];
    }

    public void AssignDamage(int damage){
        currentHealth -= damage;
        // The killing hit opens the loading volume; the attack loop ends on its next check.
        if(currentHealth <= 0 && currentHealth + damage > 0){
            load.gameObject.SetActive(true);
            load.used = false;
            load.OnZoneActivate();
            
            
            Debug.Log("Boss is dead! " );
        }
        // The threshold drops each phase, e.g. total 100, 33 per phase: phase 1 ends at 67 or
        // below and phase 2 at 34. Only one phase advances per hit, and none past the last, so the
        // remainder of the division stays in the last phase (phase 3 lasts from 34 to the kill).
        if(currentPhase < phaseAttacks.Length && currentHealth <= (totalHealth - (healthPerPhase*currentPhase))){
            currentPhase += 1;
        }
    }
}
