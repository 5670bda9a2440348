/*
 * Floats a damage number upward with a speed that decays each frame. After one second it fades the
 * text out and destroys the object once it is fully transparent. Setup must be called before the
 * first Update, because it sets the text, timer and motion.
 */
using UnityEngine;
using TMPro;

public class DamagePopup : MonoBehaviour
{
    public TextMeshProUGUI textMesh;
    private float disappearTimer;
    private Color textColor;

    private Vector3 moveVector;

    public void Setup(int damageAmount)
    {
        textMesh.SetText(damageAmount.ToString());
        textColor = textMesh.color;
        disappearTimer = 1f;

        moveVector = new Vector3(0, 1, 0) * 20f; 
    }

    private void Update()
    {
        transform.position += moveVector * Time.deltaTime;
        // This removes 8 × deltaTime of the current speed each frame, so at 60 fps the starting
        // speed of 20 shrinks by about 13% per frame.
        moveVector -= moveVector * 8f * Time.deltaTime; 

        disappearTimer -= Time.deltaTime;
        if (disappearTimer <= 0)
        {
            float disappearSpeed = 3f;
            // At 3 alpha units per second, an opaque popup fades out in about a third of a second
            // once the timer runs out.
            textColor.a -= disappearSpeed * Time.deltaTime;
            textMesh.color = textColor;

            if (textColor.a <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
