/*
 * Lights or puts out the candle based on the colour of a hit. Colour 0 turns it on, colour 2 turns
 * it off, and TakeDamage returns false either way. OnEnable and TurnOn both push ifOn to the
 * animator and the light object.
 */
using UnityEngine;

[SelectionBase]
public class Candle : HitObject, CanTakeDamage
{
    public Animator animaLight;
    public bool ifOn;

    void Start()
    {
        ifUsable = true;
    }

    public override bool TakeDamage(int damage, float attackNum, float _stanTime, int someIntColor, bool ifFrost = false)
    {


        if (someIntColor == 0)
        {
            TurnOn(true);
        }

        if (someIntColor == 2)
        {
            TurnOn(false);
        }

        return false;

    }

    private void OnEnable()
    {
        anima.SetBool("ifOn", ifOn);
        animaLight.gameObject.SetActive(ifOn);

        if (ifOn)
        {
            anima.Update(UnityEngine.Random.value);
            animaLight.Update(UnityEngine.Random.value);
        }
    }


    public void TurnOn(bool lit)
    {
        // Skips repeat requests, so the random animation offset below runs only when the state
        // actually changes to lit.
        if (ifOn == lit)
            return;

        ifOn = lit;

        anima.SetBool("ifOn", ifOn);
        animaLight.gameObject.SetActive(ifOn);
        if (ifOn)
        {
            // Advances both animators by a random 0 to 1 second, so lit candles don't play in
            // step.
            anima.Update(UnityEngine.Random.value);
            animaLight.Update(UnityEngine.Random.value);
        }
    }
}
