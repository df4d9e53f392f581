/*
 * Controls one enemy. It walks toward the side it faces, hops while grounded, speeds up near a
 * Bard, and is knocked back by gates. When killed it is flung, and after a delay it is handed to
 * the SpawnManager dead list for its type and deactivated for reuse. Update runs the timers and
 * the Bard scan, and FixedUpdate applies movement. The trigger handlers and Kill set the pushBack
 * and isDead flags that both loops read. Before the game starts, velocity is zeroed every frame.
 */
using UnityEngine;

public class EnemyStats : MonoBehaviour
{
    public LayerMask LayerMask;
    
    //Variables
    public Type currentType;
    public bool isFacingRight;
    private bool pushBack;

    public float speed;
    private bool nearBard;

    public bool isDead;

    private float distToGround;
    private Rigidbody2D body;

    private float pushBackTimer = 0.3f;
    private float deathTimer = 1.25f;

    /// <summary>
    /// distToGround is the collider's half-height, so the ray starts at the bottom edge and looks
    /// 0.1 units down. It counts only hits on the "Ground" layer.
    /// </summary>
    bool isGrounded()
    {
        RaycastHit2D hit;
        hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - distToGround), -Vector2.up, 0.1f, LayerMask);
        
        if (hit && hit.transform.gameObject.layer == LayerMask.NameToLayer("Ground"))
        {
            return true;
        }
       
        return false;
    }

    void Start()
    {
        distToGround = GetComponent<Collider2D>().bounds.extents.y;
        // Turns off collisions between any two colliders on layer 9. This is a global physics
        // setting, not a per-object one.
        Physics2D.IgnoreLayerCollision(9, 9);
        body = GetComponent<Rigidbody2D>();

        // Gliders start weightless. Once the game starts, Update gives them gravity 0.005 so they
        // sink slowly.
        if (currentType == Type.Glider)
        {
            body.gravityScale = 0;
        }
    }
    
    void Update()
    {
        if (GameManager.Instance.gameStarted)
        {
            if (currentType == Type.Glider && body.gravityScale == 0)
            {
                body.gravityScale = 0.005f;
            }

            // Living non-Bards rescan every frame. nearBard turns true if any Bard is within 2
            // units, which is a squared distance of 4. The scan does not check whether that Bard
            // is dead.
            if (!(currentType == Type.Bard) && !isDead)
            {
                nearBard = false;
                foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                {
                    EnemyStats es = enemy.GetComponent<EnemyStats>();

                    if (es.currentType == Type.Bard)
                    {
                        Vector2 diff = transform.position - enemy.transform.position;
                        float sqrDist = diff.sqrMagnitude;

                        if (sqrDist <= 4)
                        {
                            nearBard = true;
                        }
                    }
                }
            }

            // For 0.3 s after a gate hit, FixedUpdate stops setting horizontal velocity so the
            // knockback force can act.
            if (pushBack && !isDead)
            {
                if(pushBackTimer > 0)
                {
                    pushBackTimer -= Time.deltaTime;
                }
                else
                {
                    pushBackTimer = 0.3f;
                    pushBack = false;
                }
            }
            else if (isDead)
            {
                // After 1.25 s dead, the enemy is recycled. Its transform goes into its type's
                // dead list, and its rotation is zeroed and frozen again so it can respawn
                // upright.
                if (deathTimer > 0)
                {
                    deathTimer -= Time.deltaTime;
                }
                else
                {
                    deathTimer = 1.25f;
                    if(currentType == Type.Scout)
                    {
                        SpawnManager.Instance.deadScouts.Add(this.transform);
                    }
                    else if (currentType == Type.Fat)
                    {
                        SpawnManager.Instance.deadFats.Add(this.transform);
                    }
                    else if (currentType == Type.Glider)
                    {
                        SpawnManager.Instance.deadGliders.Add(this.transform);
                        body.gravityScale = 0.0025f;
                    }
                    else if (currentType == Type.Monk)
                    {
                        SpawnManager.Instance.deadMonks.Add(this.transform);
                    }
                    else if (currentType == Type.Bard)
                    {
                        SpawnManager.Instance.deadBards.Add(this.transform);
                    }
                    else if (currentType == Type.Shieldling)
                    {
                        SpawnManager.Instance.deadShieldlings.Add(this.transform);
                    }

                    // Cleared before deactivation so a reused enemy starts alive.
                    isDead = false;
                    this.gameObject.SetActive(false);
                    transform.eulerAngles = new Vector3(0, 0, 0);
                    body.constraints = RigidbodyConstraints2D.FreezeRotation;
                }
            }

            if(currentType == Type.Glider)
            {
                // A Glider moving upward, for example after a hop, gets full gravity so it comes
                // back down.
                if(body.velocity.y > 0 && body.gravityScale < 1)
                {
                    body.gravityScale = 1;
                }
            }
        }
        else
        {
            body.velocity = new Vector2(0, 0);
        }
    }

    void FixedUpdate()
    {
        if (GameManager.Instance.gameStarted)
        {
            if (!isDead)
            {
                if (isGrounded())
                {
                    // Runs every physics step while the ray hits, not once. The upward force is
                    // speed × 27, so speed 2 adds 54.
                    body.AddForce(Vector2.up * (speed * 3 * 9));
                }
            }

            // Horizontal velocity is overwritten each step and y is kept. Near a Bard it is 1.5×,
            // so speed 2 becomes 3.
            if (!pushBack && !isDead)
            {
                if (isFacingRight)
                {
                    if (!nearBard)
                    {
                        body.velocity = new Vector2(speed, body.velocity.y);
                    }
                    else
                    {
                        body.velocity = new Vector2(speed * 1.5f, body.velocity.y);
                    }
                }
                else
                {
                    if (!nearBard)
                    {
                        body.velocity = new Vector2(-speed, body.velocity.y);
                    }
                    else
                    {
                        body.velocity = new Vector2(-speed * 1.5f, body.velocity.y);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A gate stops horizontal motion and pushes 150 force units opposite the facing side.
    /// Random.Range(1, 3) returns 1 or 2, which picks one of two wood sounds.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.transform.gameObject.tag == "Gate")
        {
            if (currentType == Type.Glider)
            {
                body.gravityScale = 0.005f;
            }

            pushBack = true;
            body.velocity = new Vector2(0, body.velocity.y);

            if(isFacingRight)
            {
               body.AddForce(-Vector2.right * 150);
            }
            else
            {
                body.AddForce(Vector2.right * 150);
            }

            var wood = Random.Range(1, 3);
            if(wood == 1)
            {
                GameManager.Instance.WoodHit1.Play();
            }
            else
            {
                GameManager.Instance.WoodHit2.Play();
            }
        }

        // Gliders get full gravity before dying so the body falls.
        if(other.transform.gameObject.tag == "BL" && !isDead)
        {
            if (currentType == Type.Glider)
            {
                body.gravityScale = 1;
            }
            Kill();
        }
    }

    /// <summary>
    /// Adds a point, marks the enemy dead, frees rotation with a random torque, and throws the body
    /// up by 100–150 and sideways by 30–50 in a random direction. Kill does not check isDead
    /// itself. Every caller shown checks it, since a second call would score again. Berzerk gains 3
    /// per kill.
    /// </summary>
    public void Kill()
    {
        GameManager.Instance.currentScore++;
        isDead = true;

        body.constraints = RigidbodyConstraints2D.None;
        body.AddTorque(Random.Range(-20f, 20f));
        
        nearBard = false;

        body.velocity = new Vector2(0, body.velocity.y);
        body.AddForce(Vector2.up * Random.Range(100, 151));
        var randHor = Random.Range(1, 3);
        if(randHor == 1)
        {
            body.AddForce(Vector2.right * Random.Range(30, 51));
        }
        else
        {
            body.AddForce(-Vector2.right * Random.Range(30, 51));
        }

        var runeDropChance = Random.Range(0, 100);
        // Random.Range(0, 100) gives 0–99, so values 0 to 5 drop a rune: 6 chances in 100.
        if(runeDropChance <= 5)
        {
            RunesManager.Instance.target = this.transform;
            RunesManager.Instance.SpawnRune();
        }

        var hitSfx = Random.Range(1, 3);
        if(hitSfx == 1)
        {
            GameManager.Instance.PeopleHit1.Play();
        }
        else
        {
            GameManager.Instance.PeopleHit2.Play();
        }

        GameManager.Instance.berzerk += 3f;
    }
}
