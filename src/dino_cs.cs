/*
 * Shared behaviour for every dinosaur species: one component acts either as an AI enemy or as the
 * player, switched by the AI flag that GameManager sets. UpdateFrame chooses a target each frame,
 * chasing the player as AI or taking tapped floor points as player, and stores it through
 * setDestination, which fixes characterTargetRotation. moveToDestination then turns and steps the
 * body. Trigger callbacks slow the animator in water and make the player attack live dinosaurs it
 * touches, while GameManager holds the pause state read through IsPlaying.
 */
using UnityEngine;

public abstract class dino_cs : MonoBehaviour
{

    /// <summary>
    /// Units per second, multiplied by scale in moveToDestination.
    /// </summary>
    public float walkSpeed = 6f;            
    public float scale = 1f;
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
    /// <summary>
    /// Added to GameManager's score when this dinosaur is caught as an enemy.
    /// </summary>
    public int score = 100;

    /// <summary>
    /// Set on the outgoing player by switchPlayer and cleared by setAsPlayer.
    /// </summary>
    public bool AI; 
    public bool attack;
    /// <summary>
    /// While true, moveToDestination does not move; setDestination clears it.
    /// </summary>
    public bool arrived;
    public Vector3 destination;
    /// <summary>
    /// The player's tap ray hits only colliders on the Floor layer.
    /// </summary>
    private int floorMask;
    /// <summary>
    /// Compared with Dino3 to widen the catch distance.
    /// </summary>
    private string tagName; 
    /// <summary>
    /// Set once an enemy is caught; stops its chasing and movement and stops the player attacking
    /// it.
    /// </summary>
    public bool isDead; 
    private float rayLength = 100f;
    public GameManager gameManager;
    public float playerDistance = 30f;
    /// <summary>
    /// When false, destinations are flattened to the current height.
    /// </summary>
    private bool flying;
    private float altitude;
    public Animator anim;
    public Quaternion characterTargetRotation;


    // Use this for initialization
    public virtual void Awake()
	{
		floorMask = LayerMask.GetMask("Floor");
        gameManager = FindObjectOfType<GameManager>();
        anim = GetComponent<Animator>();
    }

    void Start()
    {

    }

    public void UpdateFrame()
    {
        if (AI) {
            // Distance at which the player catches this enemy: 3 units, or 5 for tag Dino3.
            float tempAttackPlayerDistance = 3f;
            if (tagName == "Dino3") {
                tempAttackPlayerDistance = 5f;
            }
            float tempDistance = Vector3.Distance(transform.position, gameManager.getPlayerPosition());
            // Inside playerDistance the enemy first stops, and chases again only below 20 units
            // because setDestination clears arrived. With the default 30, at 25 units it stands
            // still, at 8 it chases with the attack animation, at 2 it dies.
            if (tempDistance < playerDistance)
            {
                arrived = true;
                if (tempDistance < 20f && !isDead) {
                    setDestination(gameManager.getPlayerPosition());
                }
                if (tempDistance < 10f && !isDead)
                {
                    anim.SetBool("attack", true);
                } else
                {
                    anim.SetBool("attack", false);
                }
                // When caught, score and enemy count go through GameManager, the Finish tag
                // removes it from the tags the player attacks, and the object is destroyed 20
                // seconds later while the die animation plays.
                if (tempDistance < tempAttackPlayerDistance && !isDead) {
                    anim.SetBool("attack", false);
                    anim.SetBool("die", true);
                    isDead = true;
                    gameManager.addScore(score);
                    gameManager.subEnemyCnt();
                    tag = "Finish";
                    Destroy(gameObject, 20);
                }
            }
            else if(!isDead){
                // Out of range, it keeps heading for the player's current position.
                setDestination(gameManager.getPlayerPosition());
            }
        }
        else //as a player
        {
            // attack is set by OnTriggerStay and cleared only by resetAttack, so the animation
            // stays on until that runs.
            if (attack)
            {
                anim.SetBool("attack", true);
            }
            else
            {
                anim.SetBool("attack", false);
            }
            // Taps landing on UI, such as the species buttons or pause, must not also move the
            // player; on a touch device the pointer is the finger, not the mouse (-1).
            int tempPointerId = Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1;
            if (gameManager.Clicked() && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(tempPointerId))
            {
                Vector2 tempPosition = gameManager.GetCurrentPosition();
                Ray tempRay = Camera.main.ScreenPointToRay(tempPosition);
                RaycastHit tempFloorHit;
                // Only hits on the Floor layer within rayLength units become a new destination.
                if (Physics.Raycast(tempRay, out tempFloorHit, rayLength, floorMask))
                {
                    arrived = false;
                    setDestination(tempFloorHit.point);
                }
            }
        }  
    }

    void OnTriggerStay(Collider coll)
    {
        // Water is matched by object name; anim.speed stays 0.75 until OnTriggerExit restores 1.
        if (coll.transform.name == "Water")
        {
            anim.speed = .75f;
            onwater = true;
        }

        // Only the player attacks, and only dinosaurs with a species tag that are alive; the tag
        // picks which script isDead is read from.
        if (gameManager.IsPlaying() && !AI)
        {
            if (coll.gameObject.tag == "Dino1")
            {
                rex_cs tempDino = coll.GetComponent<rex_cs>();
                if (!tempDino.isDead)
                    Attack();
            }
            else if (coll.gameObject.tag == "Dino2")
            {
                ptera_cs tempDino = coll.GetComponent<ptera_cs>();
                if (!tempDino.isDead)
                    Attack();
            }
            else if (coll.gameObject.tag == "Dino3")
            {
                brach_cs tempDino = coll.GetComponent<brach_cs>();
                if (!tempDino.isDead)
                    Attack();
            }
            else if (coll.gameObject.tag == "Dino4")
            {
                tric_cs tempDino = coll.GetComponent<tric_cs>();
                if (!tempDino.isDead)
                    Attack();
            }
            else if (coll.gameObject.tag == "Dino5")
            {
                anky_cs tempDino = coll.GetComponent<anky_cs>();
                if (!tempDino.isDead)
                    Attack();
            }
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.transform.name == "Water")
        {
            anim.speed = 1f;
            onwater = false;
        }
    }

    /// <summary>
    /// Stores the real destination but aims with a copy: a walking dinosaur looks level at its own
    /// height, a flying player keeps the previous destination's height, and a flying enemy aims at
    /// the full point.
    /// </summary>
    public void setDestination(Vector3 destination){
        arrived = false;
        Vector3 oldDestination = this.destination;
        this.destination = destination;
        Vector3 tempDestination = destination;
        if (!flying)
        {
            tempDestination.y = transform.position.y;
        }
        else if (flying && !AI)
        {
            tempDestination.y = oldDestination.y;
        }
        Vector3 tempDirection = tempDestination - transform.position;
        characterTargetRotation = Quaternion.LookRotation(tempDirection, transform.up);
    }

    /// <summary>
    /// Called by each species after UpdateFrame: while not arrived, alive and playing, turns to
    /// characterTargetRotation and walks toward destination at walkSpeed * scale per second; a
    /// flying player keeps its height.
    /// </summary>
    protected void moveToDestination()
    {
        if (arrived || isDead || !gameManager.IsPlaying())
            return;
        Vector3 target = destination;
        if (flying && !AI)
        {
            // A flying player moves only horizontally even though destination holds the tapped
            // point's height.
            target.y = transform.position.y;
        }
        transform.rotation = characterTargetRotation;
        // With walkSpeed 6, scale 1 and a 0.02-second frame, the step is 0.12 units; MoveTowards
        // never overshoots, and arrival means within 0.01 units.
        transform.position = Vector3.MoveTowards(transform.position, target, walkSpeed * scale * Time.deltaTime);
        arrived = Vector3.Distance(transform.position, target) < 0.01f;
    }

    /// <summary>
    /// Only destination changes, so the next moveToDestination finds it already there and sets
    /// arrived.
    /// </summary>
    public void StopMove()
    {
        destination = this.transform.position;
    }

    public bool Arrived()
    {
        return arrived;
    }

    /// <summary>
    /// Ignored while paused, so contact during a pause sets no attack.
    /// </summary>
    public void Attack() {
        if (gameManager.IsPlaying())
            attack = true;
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
    /// Clears AI and attack and sets arrived so the new player stands still until tapped; returns
    /// its flying flag to GameManager.
    /// </summary>
    public bool setAsPlayer()
    {
        arrived = true;
        AI = false;
        attack = false;
        return flying;
    }

    public void setFlying(bool val)
    {
        flying = val;
    }

    public bool getFlying()
    {
        return flying;
    }

    public void setAltitude(float val)
    {
        altitude = val;
    }

    public float getAltitude()
    {
        return altitude;
    }
}
