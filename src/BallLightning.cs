/*
 * Runs a ball lightning effect. It plays its sound and flips its sprite horizontally every 0.1 s.
 * After a random lifetime it adds itself to the ImprovementsManager bl list and deactivates.
 */
using UnityEngine;

public class BallLightning : MonoBehaviour
{
    
    private float timer;
    public AudioSource BLSound;

    private float invertTimer = 0.1f;
    
    // Start is called before the first frame update
    void Start()
    {
        timer = Random.Range(6f, 10f);
        BLSound.Play();
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;

        if(timer <= 0)
        {
            ImprovementsManager.Instance.bl.Add(this.gameObject);
            // Start runs only once, so the first lifetime is 6–10 s and every later one, after
            // re-enabling, is 3–6 s.
            timer = Random.Range(3f, 6f);
            invertTimer = 0.1f;
            BLSound.Stop();
            this.gameObject.SetActive(false);
        }

        invertTimer -= Time.deltaTime;
        if(invertTimer <= 0)
        {
            // Any x scale other than 1 becomes 1, and 1 becomes -1.
            var localScaleX = ( this.transform.localScale.x != 1 ? 1 : -1 );
            this.transform.localScale = new Vector2(localScaleX, 1);
            invertTimer = 0.1f;
           
        }
    }
}
