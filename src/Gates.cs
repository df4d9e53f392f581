/*
 * Counts a gate's remaining hits, losing one for each living enemy that enters its trigger. It
 * shows one of three sprites: above 3, from 1 to 3, or 0 and below. When broken it drops its
 * "Gate" tag, so EnemyStats no longer bounces off it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gates : MonoBehaviour
{
    private SpriteRenderer _render;
    private int life = 10;
    public List<Sprite> sprites = new List<Sprite>();

    void Start()
    {
        _render = transform.GetComponent<SpriteRenderer>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.transform.gameObject.tag == "Enemy")
        {
            var e = other.GetComponent<EnemyStats>();
            if (!e.isDead)
            {
                life--;
            }
        }

    }

    void Update()
    {
        if(life <= 3 && life > 0)
        {
            _render.sprite = sprites[1];
        }
        else if(life <= 0)
        {
            _render.sprite = sprites[2];
            this.gameObject.tag = "Untagged";
        }
        else if(life > 3)
        {
            _render.sprite = sprites[0];
        }
    }
}
