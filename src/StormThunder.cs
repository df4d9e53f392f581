/*
 * Runs one storm bolt. Strike kills living enemies near the ground point below it and may spawn
 * ball lightning. After 0.3 s the bolt removes itself from the ImprovementsManager storm list,
 * calls KeepStorm, and deactivates.
 */
using UnityEngine;

public class StormThunder : MonoBehaviour
{
    private bool strike;
    public LayerMask LayerMask;
    public CameraControl _cam;
    
    private float timer = 0.3f;

    // Update is called once per frame
    void Update()
    {
        if (strike)
        {
            // Counts down only after Strike. It is reset to 0.3 before deactivation so a reused
            // bolt starts fresh.
            timer -= Time.deltaTime;
        }
        
        if (timer <= 0)
        {
            strike = false;
            timer = 0.3f;

            ImprovementsManager.Instance.storm.Remove(this.gameObject);
            ImprovementsManager.Instance.KeepStorm();
            this.gameObject.SetActive(false);
        }
    }

    public void Strike()
    {
        // Looks 5 units down on LayerMask to find the ground point where the bolt lands.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, -Vector2.up , 5f, LayerMask);
        
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Vector2 diff = hit.point - (Vector2)enemy.transform.position;
            float sqrDist = diff.sqrMagnitude;
            var es = enemy.GetComponent<EnemyStats>();
 
            // Kills every living enemy within √0.75 ≈ 0.87 units. Unlike Thunder, there is no Monk
            // rule.
            if (sqrDist <= 0.75f && !es.isDead)
            {
                es.Kill();
            }
        }
        
        _cam.ShakeCamera(0.05f, 0.05f);
        
        if(ImprovementsManager.Instance.hasBallLightning == 1)
        {
            var ballLightningRand = Random.Range(0, 100);
            // 0–5 of 0–99, so 6 chances in 100 to spawn ball lightning at the hit point.
            if(ballLightningRand <= 5)
            {
                ImprovementsManager.Instance.placeBL = hit.point;
                ImprovementsManager.Instance.SpawnBallLightning();
            }
        }

        // Mirrors the bolt at random.
        var localScaleX = (Random.Range(1, 3) != 1 ? -1 : 1);
        this.transform.localScale = new Vector2(localScaleX, this.transform.localScale.y);
        strike = true;
    }
}
