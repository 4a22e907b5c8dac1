/*
 * A one-shot speech bubble. The first matching collider to enter disables the box trigger and
 * starts the text. Update then fades the white text in over about a second, holds it for showTimer
 * seconds, fades it out and finally disables the component.
 */
using UnityEngine;

public class SpeakBooble : MonoBehaviour
{
    public LayerMask CollisionMask; //маска колизий
    public TextMesh textMesh;
    public float showTimer = 1.5f;

    private bool ifStartSpeach;
    private bool ifHideSpeach;
    private float alphaChanel;

    private void Start()
    {
        //sortingLayerName
        Renderer textRenderer = textMesh.gameObject.GetComponent<Renderer>();

        // The text is drawn on the Particles sorting layer and starts fully transparent.
        textRenderer.sortingLayerName = "Particles";
        textRenderer.sortingOrder = 0;

        textMesh.color = new Color(1, 1, 1, 0);
    }

    private void Update()
    {
        if (ifStartSpeach)
        {
            // Alpha grows by deltaTime, so the fade-in takes about one second; reaching 1 hands
            // over to the hold phase through ifHideSpeach.
            alphaChanel += (1) * Time.deltaTime;
            if (alphaChanel >= 1f)
            {
                alphaChanel = 1f;
                ifStartSpeach = false;
                ifHideSpeach = true;
            }
            textMesh.color = new Color(1, 1, 1, alphaChanel);
        }
        else
        {
            // A showTimer of exactly zero selects the fade-out. The hold countdown clamps to zero,
            // so 1.5 gives 1.5 seconds of hold. If showTimer is 0 from the start, the first Update
            // disables the component instead.
            if (showTimer == 0)
            {
                alphaChanel -= (1) * Time.deltaTime;
                if (alphaChanel <= 0)
                {
                    alphaChanel = 0f;
                    ifStartSpeach = false;
                    ifHideSpeach = false;
                }
                textMesh.color = new Color(1, 1, 1, alphaChanel);

                // Once alpha reaches zero, ifHideSpeach is false and the component turns itself
                // off.
                if (!ifHideSpeach) this.enabled = false;
            }
            else
            {
                if (ifHideSpeach)
                {
                    showTimer -= Time.deltaTime;
                    if (showTimer < 0)
                    {
                        showTimer = 0;
                    }
                }
            }
        }
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        //проверяем, попали ли мы
        if ((CollisionMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }

        // Turning off the trigger collider means the bubble can start only once.
        GetComponent<BoxCollider>().enabled = false;

        StartSpeak();
    }

    void StartSpeak()
    {
        ifStartSpeach = true;

    }
}
