/*
 * Handles the tapped lightning. ThunderStrike places the bolt and sets isStriking. Update waits
 * out timeToStrike, resolves one hit on the ground below, shows the sprite for strikeTimer, then
 * resets. During the wait canThrowHammer is false, and Mjolnir reads it to block throws. Mjolnir
 * also reads isStriking for its animation. The berzerk check at the reset halves both delays and
 * doubles the Thor animator speed for the next strike.
 */
using System.Collections.Generic;
using UnityEngine;

public class Thunder : MonoBehaviour
{
    public LayerMask LayerMask;
    private SpriteRenderer _sprite;
    /// <summary>
    /// Marks the current bolt's hit as done, so the kill logic runs once while the sprite stays
    /// visible.
    /// </summary>
    private bool strike;
    public bool isStriking;

    private CameraControl _cam;

    private Animator _anim;

    public ParticleSystem _sparks;

    private List<GameObject> monks = new List<GameObject>();

    private float strikeTimer = 0.25f;
    /// <summary>
    /// Wind-up before the hit. strikeTimer is how long the bolt then stays visible.
    /// </summary>
    private float timeToStrike = 0.50f;

    public bool canThrowHammer = true;

    void Start()
    {
        _sprite = GetComponent<SpriteRenderer>();
        _cam = Camera.main.GetComponent<CameraControl>();
        _anim = GameObject.Find("Thor").GetComponent<Animator>();
        _sprite.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        //Thunder Strike
        if(isStriking)
        {
            // Hammer throws are locked during the wind-up and unlocked as soon as it ends, even
            // while the bolt still shows.
            if(timeToStrike > 0)
            {
                canThrowHammer = false;
                timeToStrike -= Time.deltaTime;
            }
            else
            {
                canThrowHammer = true;
                timeToStrike = 0;
                _sprite.enabled = true;

                if (!strike)
                {
                    RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up, 5f, LayerMask);

                    foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                    {
                        Vector2 diff = hit.point - (Vector2)enemy.transform.position;
                        float sqrDist = diff.sqrMagnitude;
                        var es = enemy.GetComponent<EnemyStats>();

                        // If any living Monk is within 1 unit of the ground point, one random Monk
                        // dies and no one else. Otherwise every living enemy within √0.5 ≈ 0.71
                        // units dies.
                        if (es.currentType == Type.Monk && sqrDist <= 1 && !es.isDead)
                        {
                            monks.Add(enemy);
                        }
                    }

                    if (monks.Count > 0)
                    {
                        var rand = Random.Range(0, monks.Count);
                        monks[rand].GetComponent<EnemyStats>().Kill();
                    }
                    else
                    {
                        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
                        {

                            Vector2 diff = hit.point - (Vector2)enemy.transform.position;
                            float sqrDist = diff.sqrMagnitude;
                            var es = enemy.GetComponent<EnemyStats>();

                            if (sqrDist <= 0.5f && !es.isDead)
                            {
                                es.Kill();
                            }
                        }
                    }

                    // The list is reused, so it is emptied after each strike.
                    monks.Clear();
                    _cam.ShakeCamera(0.05f, 0.05f);

                    if (ImprovementsManager.Instance.hasBallLightning == 1)
                    {
                        var ballLightningRand = Random.Range(0, 100);
                        // 6 chances in 100 to place ball lightning at the hit point.
                        if (ballLightningRand <= 5)
                        {
                            ImprovementsManager.Instance.placeBL = hit.point;
                            ImprovementsManager.Instance.SpawnBallLightning();
                        }
                    }
                    
                    strike = true;
                    GameManager.Instance.LightningHit.Play();
                    _sparks.Emit(60);
                }

                //Delay for animation
                
                if (strikeTimer > 0)
                {
                    strikeTimer -= Time.deltaTime;
                }
                else
                {
                    // Sets the next strike's delays from the berzerk state at this moment. In
                    // berzerk, the next wind-up is 0.25 s and the display 0.125 s.
                    _sprite.enabled = false;
                    
                    if(GameManager.Instance.isBerzerk && ImprovementsManager.Instance.currentBerzerk == 0)
                    {
                        strikeTimer = 0.125f;
                        timeToStrike = 0.25f;
                        _anim.speed = 2;
                    }
                    else
                    {
                        strikeTimer = 0.25f;
                        timeToStrike = 0.5f;
                        _anim.speed = 1;
                    }

                    strike = false;
                    isStriking = false;
                }
            }
        }
    }

    /// <summary>
    /// Ignored while a strike is in progress. Tutorial step 0 advances here.
    /// </summary>
    public void ThunderStrike()
    {
        if(!isStriking && !strike)
        {
            if(canThrowHammer)
            {
                if(GameManager.Instance.showTutorial == 0 && GameManager.Instance.tutorialCount == 0)
                {
                    GameManager.Instance.Tutorial0();
                }

                var localScaleX = (Random.Range(1, 3) != 1 ? -1 : 1);
                this.transform.localScale = new Vector2(localScaleX, this.transform.localScale.y);

                // Only x follows the pointer. y is fixed at -1, so the 5-unit downward ray always
                // starts at the same height.
                transform.position = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, -1);
                isStriking = true;
            }
        }
    }
}
