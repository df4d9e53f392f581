/*
 * Shakes the camera by adding a random offset each frame while shakeTimer is not negative, then
 * snaps x and y back to zero. While the game isn't started it forces a zero shake every frame.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{
    public float shakeAmount;
    public float shakeTimer;
    public bool canShake = true;
    
    // Update is called once per frame
    void Update()
    {
        if (shakeTimer >= 0)
        {
            // Offsets add onto the current position, so the camera drifts until the timer runs out
            // and the else branch recenters it.
            Vector2 shakePos = Random.insideUnitCircle * shakeAmount;
            transform.position = new Vector3(transform.position.x + shakePos.x, transform.position.y + shakePos.y, transform.position.z);
            shakeTimer -= Time.deltaTime;

        }
        else
        {
            transform.position = new Vector3(0, 0, transform.position.z);
            canShake = true;
        }

        if(!GameManager.Instance.gameStarted)
        {
            // Sets the timer to 0, so next frame still passes the >= 0 test with no movement, and
            // canShake stays false.
            ShakeCamera(0, 0);
        }
    }

    
    
    public void ShakeCamera(float shakePower, float shakeDur)
    {
        shakeAmount = shakePower;
        shakeTimer = shakeDur;
        canShake = false;
    }
}
