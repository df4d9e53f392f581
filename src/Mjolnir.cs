/*
 * Moves the hammer through a throw cycle: it rests at Origin, flies along the tapped direction,
 * strikes on touching ground, pauses, then flies back to Origin. GetAngle starts a throw, the
 * triggers set the flags, and Update resolves the strike in one frame before handling the return
 * while fading the rupture sprite. Thunder.canThrowHammer blocks throws during a lightning
 * wind-up. In berzerk with currentBerzerk 0, speed doubles and the pause halves.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mjolnir : MonoBehaviour
{
    public Transform Origin;
    private Vector2 throwAngle;
    public float speed;

    private bool isMoving;
    private bool isReturning;
    /// <summary>
    /// True only for the one Update after ground contact. Together with isReturning, it keeps the
    /// hammer from snapping to Origin.
    /// </summary>
    private bool strike;

    private Thunder _thunder;
    private CameraControl _cam;
    public GameObject rupture;
    private SpriteRenderer _rupt;
    private float Fade;

    public Animator _anim;
    public ParticleSystem _impact;

    private List<GameObject> shieldlings = new List<GameObject>();

    /// <summary>
    /// Pause before the return. It is reset to 0.3 s, or 0.15 s in berzerk, each time the hammer
    /// arrives.
    /// </summary>
    private float strikeTimer = 0.3f;

    void Start()
    {
        _thunder = GameObject.Find("Thunder").GetComponent<Thunder>();
        _cam = Camera.main.GetComponent<CameraControl>();
        _rupt = rupture.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        _anim.SetBool("Throw", isMoving);
        _anim.SetBool("Thunder", _thunder.isStriking);
        
        if(!isMoving && !isReturning && !strike)
        {
            transform.position = Origin.position;
            transform.up = Origin.up;
        }

        if (isMoving)
        {
            // Translate moves along local up, which GetAngle pointed at the target.
            if (GameManager.Instance.isBerzerk && ImprovementsManager.Instance.currentBerzerk == 0)
            {
                transform.Translate(Vector3.up * Time.deltaTime * (speed * 2));
            }
            else
            {
                transform.Translate(Vector3.up * Time.deltaTime * speed);
            }
        }

        if (isReturning)
        {
            if (strike)
            {
                // The rupture becomes fully opaque here and fades out over one second through
                // Fade.
                Fade = 1f;
                rupture.transform.position = new Vector2(transform.position.x, transform.position.y - 0.5f);
                // With the earthquake upgrade, values 0–8 of 0–99 (9 in 100) kill every living
                // enemy within √6 ≈ 2.45 units and double the rupture's width. Otherwise the
                // normal hit applies.
                if (ImprovementsManager.Instance.hasEarthQuake == 1)
                {
                    var earthQuakeTrigger = Random.Range(0, 100);
                    if (earthQuakeTrigger <= 8)
                    {
                        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                        {
                            Vector2 diff = transform.position - enemy.transform.position;
                            float sqrDist = diff.sqrMagnitude;
                            var es = enemy.GetComponent<EnemyStats>();

                            if (sqrDist <= 6 && !es.isDead)
                            {
                                es.Kill();
                            }
                        }
                        rupture.transform.localScale = new Vector2(2, rupture.transform.localScale.y);
                        _impact.Emit(15);
                        _cam.ShakeCamera(0.15f, 0.2f);
                    }
                    else
                    {
                        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                        {
                            Vector2 diff = transform.position - enemy.transform.position;
                            float sqrDist = diff.sqrMagnitude;
                            var es = enemy.GetComponent<EnemyStats>();

                            // If any living Shieldling is within √2.5 ≈ 1.58 units, one of them is
                            // picked at random and killed, and no one else dies. Otherwise every
                            // living enemy within √2 ≈ 1.41 units dies.
                            if(es.currentType == Type.Shieldling && sqrDist <= 2.5f && !es.isDead)
                            {
                                shieldlings.Add(enemy);
                            }
                        }

                        if (shieldlings.Count > 0)
                        {
                            var rand = Random.Range(0, shieldlings.Count);
                            shieldlings[rand].GetComponent<EnemyStats>().Kill();
                        }
                        else
                        {
                            foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                            {
                                Vector2 diff = transform.position - enemy.transform.position;
                                float sqrDist = diff.sqrMagnitude;
                                var es = enemy.GetComponent<EnemyStats>();

                                if (sqrDist <= 2 && !es.isDead)
                                {
                                    es.Kill();
                                }
                            }
                        }
                        
                        rupture.transform.localScale = new Vector2(1, rupture.transform.localScale.y);
                        _impact.Emit(8);
                        _cam.ShakeCamera(0.1f, 0.1f);
                    }
                }
                else
                {
                    // The same normal hit without the earthquake roll. The rupture width is left
                    // as it was last set.
                    foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                    {
                        Vector2 diff = transform.position - enemy.transform.position;
                        float sqrDist = diff.sqrMagnitude;
                        var es = enemy.GetComponent<EnemyStats>();

                        if (es.currentType == Type.Shieldling && sqrDist <= 2.5 && !es.isDead)
                        {
                            shieldlings.Add(enemy);
                        }
                    }

                    if (shieldlings.Count > 0)
                    {
                        var rand = Random.Range(0, shieldlings.Count);
                        shieldlings[rand].GetComponent<EnemyStats>().Kill();
                    }
                    else
                    {
                        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                        {
                            Vector2 diff = transform.position - enemy.transform.position;
                            float sqrDist = diff.sqrMagnitude;
                            var es = enemy.GetComponent<EnemyStats>();

                            if (sqrDist <= 2 && !es.isDead)
                            {
                                es.Kill();
                            }
                        }
                    }
                    _impact.Emit(8);
                    _cam.ShakeCamera(0.1f, 0.1f);
                }

                // The list is reused, so it is emptied after each strike. Dropping strike makes
                // the hit resolve only once.
                shieldlings.Clear();
                strike = false;
            }

            // The return waits for the timer. Leaving bounds sets it to 0, so in that case the
            // return starts at once.
            if(strikeTimer > 0)
            {
                strikeTimer -= Time.deltaTime;
            }
            else
            {
                strikeTimer = 0;
                
                // Moves backward along its own axis until its y reaches Origin's, then snaps
                // exactly to Origin. If its y is already at or above Origin's, it snaps back at
                // once.
                if (transform.position.y < Origin.position.y)
                {
                    if (GameManager.Instance.isBerzerk && ImprovementsManager.Instance.currentBerzerk == 0)
                    {
                        transform.Translate(-Vector3.up * Time.deltaTime * (speed * 2));
                    }
                    else
                    {
                        transform.Translate(-Vector3.up * Time.deltaTime * speed);
                    }
                }
                else
                {
                    transform.position = Origin.position;
                    transform.up = Origin.up;
                    
                    if(GameManager.Instance.isBerzerk && ImprovementsManager.Instance.currentBerzerk == 0)
                    {
                        strikeTimer = 0.15f;
                    }
                    else
                    {
                        strikeTimer = 0.3f;
                    }
                    isReturning = false;
                }
            }
        }

        // Fades from 1 to 0 over one second and sets the rupture's alpha each frame.
        if (Fade > 0)
        {
            Fade -= Time.deltaTime;
        }
        else
        {
            Fade = 0;
        }

        _rupt.color = new Vector4(1, 1, 1, Fade);
    }

    /// <summary>
    /// Throws only when the hammer is idle and Thunder allows it. Tutorial step 1 advances here.
    /// </summary>
    public void GetAngle()
    {
        if (!isMoving && !isReturning && !strike)
        {
            if(_thunder.canThrowHammer)
            {
                if (GameManager.Instance.showTutorial == 0 && GameManager.Instance.tutorialCount == 1)
                {
                    GameManager.Instance.Tutorial1();
                }

                // The direction from the hammer to the pointer's world position, without z. It is
                // normalized so that speed alone sets how fast the hammer flies.
                throwAngle = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) - (Vector2)transform.position;
                throwAngle.Normalize();
                transform.up = throwAngle;

                isMoving = true;
            }
        }
    }

    /// <summary>
    /// Stops flight and leaves the strike and return to the next Update.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.transform.gameObject.tag == "Ground")
        {
            isMoving = false;
            strike = true;
            isReturning = true;
            GameManager.Instance.HammerHit.Play();
        }
    }

    /// <summary>
    /// Leaving bounds cancels flight with no strike and skips the pause.
    /// </summary>
    private void OnTriggerExit2D(Collider2D other)
    {
        if(other.transform.gameObject.tag == "Bounds")
        {
            isMoving = false;
            strikeTimer = 0f;
            strike = false;
            isReturning = true;
        }
    }
}
