/*
 * Runs one creature per frame, either as a computer-controlled chaser or as the tapped-to-move
 * player, and only records where it should go and face; nothing here moves the transform.
 * UpdateFrame branches on AI: an AI creature measures its distance to the player position from
 * gameManager, retargets, toggles the attack animation and dies once close enough, adding its
 * score. The player creature instead casts the tap onto the floor layer and passes the hit point
 * to setDestination, which also computes characterTargetRotation. Trigger callbacks slow animation
 * in water and raise the attack flag when the player touches living prey. Awake must run before
 * UpdateFrame, because it caches gameManager and anim.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class dino_cs : MonoBehaviour
{
    public Transform Jaw;
    public Transform Spine0;
    public Transform Spine1;
    public Transform Spine2;
    public Transform Spine3;
    public Transform Spine4;
    public Transform Spine5;
    public Transform Neck0;
    public Transform Neck1;
    public Transform Neck2;
    public Transform Neck3;
    public Transform Neck4;
    public Transform Neck5;
    public Transform Neck6;
    public Transform Neck7;
    public Transform Neck8;
    public Transform Neck9;
    public Transform Neck10;
    public Transform Neck11;
    public Transform Neck12;
    public Transform Neck13;
    public Transform Neck14;
    public Transform Neck15;
    public Transform Neck16;
    public Transform Head;
    public Transform Tail0;
    public Transform Tail1;
    public Transform Tail2;
    public Transform Tail3;
    public Transform Tail4;
    public Transform Tail5;
    public Transform Tail6;
    public Transform Tail7;
    public Transform Tail8;
    public float spineYaw;
    public float spinePitch;
    public float spineRoll;
    public float balance;
    public float ang;
    public float velZ;
    public float animcount;
    public Texture[] skin;
    public Texture[] eyes;
    public bool onwater;
    public bool isdead;

    public bool AI;
    public bool attack;
    public bool arrived;
    public Vector3 destination;

    public bool isDead;

    public GameManager gameManager;

    public float walkSpeed = 6.0f;
    public float scale = 1.0f;

    public Animator anim;

    public int score = 100;

    /// <summary>
    /// Set in Awake to the "Floor" layer, so taps only register on floor colliders.
    /// </summary>
    int floorMask;
    float rayLength = 100f;

    public float playerDistance = 30f;
    public Quaternion characterTargetRotation;


    /// <summary>
    /// Stays null until setTagName is called, so the 3.0 kill range applies until a tag is set.
    /// </summary>
    private string tagName;

    public virtual void Awake()
    {
        floorMask = LayerMask.GetMask("Floor");
        gameManager = GameObject.FindObjectOfType<GameManager>();
        anim = GetComponent<Animator>();
    }

    void Start()
    {
    }
    public void UpdateFrame()
    {
        if (AI)
        {
            // A "Dino2" creature dies at 5 units instead of 3: at a distance of 4 only "Dino2" is
            // killed.
            float killRange = 3.0f;

            if(tagName == "Dino2")
            {
                killRange = 5.0f;
            }
            float dist = Vector3.Distance(transform.position, gameManager.getPlayerPosition());
            // Inside playerDistance (30), arrived is set true, and the creature keeps chasing only
            // under 20. At a distance of 25 it stops retargeting and clears attack. Beyond 30,
            // setDestination runs, which clears arrived again.
            if (dist < playerDistance)
            {
                arrived = true;
                if (dist < 20f && !isDead)
                {
                    setDestination(gameManager.getPlayerPosition());
                }
                if (dist < 10f && !isDead)
                {
                    anim.SetBool("attack", true);
                }
                else
                {
                    anim.SetBool("attack", false);
                }
                // The isDead guard makes score and the enemy count change only once per creature.
                // The "Finish" tag stops the player's OnTriggerStay tag checks from matching it,
                // and the 20-second delay leaves the death animation visible before removal.
                if (dist < killRange && !isDead)
                {
                    anim.SetBool("attack", false);
                    anim.SetBool("die", true);
                    isDead = true;
                    gameManager.addScore(score);
                    gameManager.subEnemyCnt();
                    tag = "Finish";
                    Destroy(gameObject, 20f);
                }
            }
            else if(!isDead)
            {
                setDestination(gameManager.getPlayerPosition());
            }
        }
        else
        {
            if (attack)
            {
                anim.SetBool("attack", true);
            }
            else
            {
                anim.SetBool("attack", false);
            }

            // Taps over UI elements are ignored, so pressing a button does not also move the
            // creature.
            if (gameManager.Clicked() && !EventSystem.current.IsPointerOverGameObject())
            {
                Vector2 screen = gameManager.GetCurrentPosition();
                Ray ray = Camera.main.ScreenPointToRay(screen);
                RaycastHit hit;

                // A tap whose ray misses the floor within 100 units leaves the current destination
                // unchanged.
                if (Physics.Raycast(ray, out hit, rayLength, floorMask))
                {
                    arrived = false;
                    setDestination(hit.point);
                }
            }
        }
    }
    private void OnTriggerStay(Collider coll)
    {
        // While inside the water trigger, animation runs at 0.75 speed; OnTriggerExit restores it
        // to 1.0.
        if (coll.transform.name == "Water")
        {
            anim.speed = 0.75f;
            onwater = true;
        }

        if (gameManager.IsPlaying() && !AI)
        {

            // Prey already marked dead does not trigger an attack. Once set, attack stays true
            // until resetAttack is called.
            if (coll.gameObject.tag == "Dino1")
            {
                dime_cs dieDino = coll.GetComponent<dime_cs>();
                if (!dieDino.isDead)
                {
                    Attack();
                }
            }
            else if (coll.gameObject.tag == "Dino2")
            {
                steg_cs dieDino = coll.GetComponent<steg_cs>();
                if (!dieDino.isDead)
                {
                    Attack();
                }
            }
            else if (coll.gameObject.tag == "Dino3")
            {
                comp_cs dieDino = coll.GetComponent<comp_cs>();
                if (!dieDino.isDead)
                {
                    Attack();
                }
            }
            else if (coll.gameObject.tag == "Dino4")
            {
                ptera_cs dieDino = coll.GetComponent<ptera_cs>();
                if (!dieDino.isDead)
                {
                    Attack();
                }
            }
        }
    }

    private void OnTriggerExit(Collider coll)
    {
            if (coll.transform.name == "Water")
        {
            anim.speed = 1.0f;
            onwater = false;
        }
    }

    /// <summary>
    /// The old destination is kept before it is overwritten, because a player-controlled flyer aims
    /// at its previous height. For example, with a previous destination y of 8 and a floor hit at y
    /// 0, the look target uses y 8, while destination itself stores y 0. Ground creatures flatten
    /// the look target to their own height, so they turn only about the vertical axis.
    /// </summary>
    public void setDestination(Vector3 destination)
    {
        arrived = false;
        Vector3 old = this.destination;
        this.destination = destination;
        Vector3 _lookDirection = destination;
        if (!flying)
        {
            _lookDirection.y = this.transform.position.y;
        }
        else if(flying && !AI)
        {
            Debug.Log("SetDestination : " + _lookDirection);
            _lookDirection.y = old.y;
        }
        var _direction = (_lookDirection - transform.position);
        this.characterTargetRotation = Quaternion.LookRotation(_direction, this.transform.up);
    }
    public void StopMove()
    {
        // Only the destination changes here; arrived is left unchanged.
        this.destination = this.transform.position;
    }

    public bool Arrived()
    {
        return arrived;
    }
    /// <summary>
    /// Has no effect unless gameManager reports the game is playing.
    /// </summary>
    public void Attack()
    {
        if (gameManager.IsPlaying())
        {
            attack = true;
        }
    }
    public void resetAttack()
    {
        attack = false;
    }

    public void setTagName(string name)
    {
        tagName = name;
    }

    public string getTagName()
    {
        return tagName;
    }

    /// <summary>
    /// Setting arrived to true keeps the creature idle until the first tap, and clearing AI routes
    /// UpdateFrame into the tap branch.
    /// </summary>
    public void setAsPlayer()
    {
        this.arrived = true;
        this.AI = false;
        this.attack = false;
    }

    private bool flying;
    
    public void setFlying(bool val)
    {
        flying = val;
    }
    public bool getFlying()
    {
        return flying;
    }

    /// <summary>
    /// Only stored and returned here; nothing in this class reads it.
    /// </summary>
    private float altitude;

    public void setAltitude(float val)
    {
        altitude = val;
    }

    public float getAltitude()
    {
        return altitude;
    }
}
