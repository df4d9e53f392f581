/*
 * Counts the sanctuary's life, losing one for each living enemy that enters its trigger. A wood
 * sound plays for every enemy, living or dead. One of three sprites shows: above 3, from 1 to 3,
 * or 0 and below. Unlike the gates, it keeps its tag when broken.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sanctuary : MonoBehaviour
{
    private SpriteRenderer _render;
    public List<Sprite> sprites = new List<Sprite>();
    public int life = 6;
    
    // Start is called before the first frame update
    void Start()
    {
        _render = transform.GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.gameObject.tag == "Enemy")
        {
            var e = other.GetComponent<EnemyStats>();
            if (!e.isDead)
            {
                life--;
            }
            // 1 or 2, picking one of the two wood sounds evenly.
            var wood = Random.Range(1, 3);
            if (wood == 1)
            {
                GameManager.Instance.WoodHit1.Play();
            }
            else
            {
                GameManager.Instance.WoodHit2.Play();
            }
        }
    }

    void Update()
    {
        if (life <= 3 && life > 0)
        {
            _render.sprite = sprites[1];
        }
        else if (life <= 0)
        {
            _render.sprite = sprites[2];
        }
        else if (life > 3)
        {
            _render.sprite = sprites[0];
        }
    }
}
