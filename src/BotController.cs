/*
 * Drives one enemy that walks on a NavMesh to a randomly chosen cover or melee point, crouches
 * there briefly, and then keeps attacking the object tagged Barricade through Barricade.GetDamage.
 * Each frame, Update derives health from two vp_DamageHandler components. Every third rendered
 * frame it runs BotTypeController, which does the movement and the attacks. The state moves from
 * run to sitting to action through MoveControl and the Sit coroutine. Death counts the kill on
 * GameController, hides the health bar and removes the object five seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;



public class BotController : MonoBehaviour
{
    [Header("References")]
    public vp_DamageHandler body;
    public vp_DamageHandler head;
    public Image healthBar;
    public GameObject healthBarContainer;
    private static LayerMask playerlayer = 1 << 8;
    private static LayerMask envi = 1 << 10;
    public Animator animator;
    public vp_MuzzleFlash weaponFlash;
    public BotWeaponType weaponType;
    public BotType botType;
    public BotState botState;
    [Header("ByScripts")]
    public bool run = false;
    public bool shoot = false;
    public bool action = false;
    public int distanceToAttack = 0;
    public bool isBoss = false;
    private bool isWasSitting = false;
    [Header("ByScripts/Positions")]
    public GameObject[] camperPoints;
    public int timeInOnePlace;
    public float timerWait;
    public Transform currentCamperPoint;
    float shotTimer;

    Barricade barricade;
    GameController gm;

    private Transform target;
    private Vector3 p_dv;
    private UnityEngine.AI.NavMeshAgent agent;

    /// <summary>
    /// Writes are ignored once health is at or below zero, so this setter reaches Death only on the
    /// first drop to zero. Values above healthMax are clamped.
    /// </summary>
    public float Health
    {
        get
        {
            return health;
        }
        set
        {
            if (health > 0f)
            {
                health = value;
                if(health > healthMax)
                {
                    health = healthMax;
                }
                healthBar.fillAmount = health / healthMax;
                if (health <= 0f)
                {
                    Death();
                }
            }


        }
    }

    [Header("Stats")]
    public float health = 100f;
    public float healthMax = 100f;
    public float shotPeriod = 0.5f;
    public float damage = 1f;
    public bool isActive = true;
    float timerSound;

    [Header("Sounds")]
    public GameObject attackSound;
    public GameObject bossAttackSound;
    public GameObject deathSound;

    void Start()
    {
        gm = FindObjectOfType<GameController>();
        barricade = FindObjectOfType<Barricade>();
        health = healthMax;
        target = GameObject.FindGameObjectWithTag("Barricade").transform;
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        p_dv = Vector3.zero;
        if (botType == BotType.camper)
            camperPoints = GameObject.FindGameObjectsWithTag("CoverPoint");
        else
            camperPoints = GameObject.FindGameObjectsWithTag("MeleePoint");
        
        // camperPoints must be filled before this call, because FindNewPosition destroys the bot
        // when the array is empty.
        FindNewPosition();
    }

    /// <summary>
    /// Halts the agent and lowers the box collider by four units for two seconds. After half a
    /// second more it switches to the action state, which is what allows attacks.
    /// </summary>
    IEnumerator Sit()
    {
        var old = GetComponent<BoxCollider>().center;
        GetComponent<BoxCollider>().center = old + Vector3.down * 4;
        agent.Stop();
        agent.velocity = Vector3.zero;
        botState = BotState.sitting;
        isWasSitting = true;
        animator.SetTrigger("idle");
        yield return new WaitForSeconds(2f);
        GetComponent<BoxCollider>().center = old;
        yield return new WaitForSeconds(0.5f);
        botState = BotState.action;
        action = true;
    }

    public void MoveControl()
    {
        // Within three units of the destination the crouch starts once. isWasSitting blocks a
        // repeat until the agent is farther away again and clears the flag.
        if (agent.remainingDistance < 3)
        {
            if (!isWasSitting && botState != BotState.sitting)
                StartCoroutine(Sit());
        }
        else
        {
            isWasSitting = false;
            agent.Resume();
            botState = BotState.run;
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("run"))
                animator.SetTrigger("run");
        }
    }

    public void ShootNow()
    {
        agent.Stop();
        // This runs only every third rendered frame, so shotTimer gains one frame's delta per
        // three frames. At a steady frame rate, attacks come roughly every three times shotPeriod
        // seconds.
        shotTimer += Time.deltaTime;
        if (shotTimer > shotPeriod)
        {
            shotTimer = 0f;
            transform.LookAt(target.position);
            float yAngles = transform.rotation.eulerAngles.y;
            transform.rotation = Quaternion.Euler(new Vector3(0, yAngles, 0));

            if (weaponType == BotWeaponType.melle)
            {
                animator.SetTrigger("attackMelee");
            }
            else
            {
                animator.SetTrigger("attackShoot");
            }
            barricade.GetDamage(damage);
            if (weaponFlash != null)
                weaponFlash.Shoot();
            if (isBoss)
                CreateSound(bossAttackSound);
            else
                CreateSound(attackSound);
        }
    }

    public void CreateSound(GameObject sound)
    {
        // Sounds are throttled per bot: a new one spawns only after the previous clip's length has
        // counted down in Update. The spawned copy destroys itself after that same time.
        if (timerSound <= 0)
        {
            sound = Instantiate(sound, transform.position, Quaternion.identity);
            sound.GetComponent<PlayRandomSound>().Init();
            timerSound = sound.GetComponent<AudioSource>().clip.length;
            sound.GetComponent<DestroyAfterTimer>().remaining = timerSound;
        }
    }

    public void CamperAction()
    {
        // timerWait cycles: once it has counted down to zero it becomes -1, and the next call
        // reloads it with timeInOnePlace.
        if (timerWait <= -1f)
            timerWait = timeInOnePlace;
        if (timerWait <= 0f)
            timerWait = -1f;

        ShootNow();
    }

    public void BotTypeController()
    {
        if (timerWait > 0f && botState == BotState.action)
        {
            timerWait -= Time.deltaTime;
           
        }
        if(agent.isActiveAndEnabled && !agent.isOnNavMesh)
        {
            Destroy(gameObject);
        }

        switch (botType)
        {
            case BotType.camper:
                MoveControl();
                if (botState == BotState.action)
                    CamperAction();
                break;

            case BotType.melee:
                MoveControl();
                if (botState == BotState.action)
                    CamperAction();
                break;

            default:
                break;
        }
    }

    private void FindNewPosition()
    {
        Vector3 b;
        // Draws random points until one lies at least sqrt(10), about 3.16 units, away. If every
        // point is closer than that, the first draw is kept, because the Exists check ends the
        // loop.
        do
        {
            if(camperPoints.Length == 0)
            {
                Debug.LogWarning("cant find camperPoints");
                Destroy(gameObject);
                return;
            }
                currentCamperPoint = camperPoints[Random.Range(0, camperPoints.Length)].transform;
            b = currentCamperPoint.transform.position - transform.position;
        } while (b.sqrMagnitude < 10 && System.Array.Exists(camperPoints, p => (p.transform.position - transform.position).sqrMagnitude >= 10));
        agent.SetDestination(currentCamperPoint.position);
        botState = BotState.run;
        animator.SetTrigger("run");
    }

    void Update()
    {
        // Head damage counts double: with healthMax 100, body down 20 and head down 15, Health
        // becomes 100 - (20 + 30) = 50.
        Health = healthMax - (body.MaxHealth - body.CurrentHealth + (head.MaxHealth - head.CurrentHealth) * 2);
        if (timerSound > 0)
        {
            timerSound -= Time.deltaTime;
        }
        if (Time.renderedFrameCount % 3 == 0)
        {
            animator.gameObject.transform.localPosition = Vector3.zero;
            animator.gameObject.transform.localEulerAngles = Vector3.zero;

            if (isActive)
            {
                BotTypeController();
            }
        }
        if(botState == BotState.sitting)
        {
            var a = transform.rotation.eulerAngles.y;
            transform.LookAt(target.position);
            // While crouched, the bot turns 30 percent of the remaining yaw toward the target each
            // frame.
            transform.rotation = Quaternion.Euler(new Vector3(0, Mathf.LerpAngle(a, transform.rotation.eulerAngles.y, 0.3f), 0));
        }
    }
    public void Death()
    {
        // isActive makes Death run only once and stops Update from calling BotTypeController
        // afterwards.
        if (!isActive)
            return;
        isActive = false;
       
        if (agent.isActiveAndEnabled)
            agent.Stop();
        GameController.Instance.zombieKilled++;
        healthBarContainer.SetActive(false);
        animator.SetTrigger("death");
        StartCoroutine(LateRemoveCollider());
        Destroy(gameObject, 5);
        CreateSound(deathSound);
    }

    IEnumerator LateRemoveCollider()
    {
        yield return new WaitForSeconds(0.5f);
        GetComponent<BoxCollider>().enabled = false;
        head.GetComponent<BoxCollider>().enabled = false;
    }
}
