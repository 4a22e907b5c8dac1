/*
 * Shows a damage number of up to three digits by turning on one digit object per slot. Update then
 * moves it along world forward at a decaying speed and destroys it once timeToDestroy seconds have
 * run out.
 */
using UnityEngine;

public class DamageNumber : MonoBehaviour
{
    public GameObject[] imagesFirst;
    public GameObject[] imagesSecond;
    public GameObject[] imagesThird;

    public float speed = 1;
    public float koef = 0.95f;
    public float timeToDestroy = 1f;

    void Start()
    {
    }
    public void SetNumber(int number)
    {

        // A one-digit number uses only the middle slot, a two-digit number the first two slots,
        // and a three-digit number all three. Values of 1000 or more turn nothing on.
        if (number < 10)
        {
            imagesSecond[number].SetActive(true);
        }
        else if (number < 100)
        {
            int firstDigit = Mathf.FloorToInt(number / 10);
            imagesFirst[firstDigit].SetActive(true);
            imagesSecond[number - firstDigit * 10].SetActive(true);
        }
        else if (number < 1000)
        {
            // For 472: firstDigit is 4 and number becomes 72, then secondDigit is 7 and the third
            // slot gets 2.
            int firstDigit = Mathf.FloorToInt(number / 100);
            imagesFirst[firstDigit].SetActive(true);
            number -= firstDigit * 100;

            int secondDigit = Mathf.FloorToInt(number / 10);
            imagesSecond[secondDigit].SetActive(true);
            imagesThird[number - secondDigit * 10].SetActive(true);
        }
    }

    void Update()
    {
        transform.position += Vector3.forward * speed * Time.deltaTime;
        // The multiplication happens once per frame, not per second, so each frame keeps 95% of
        // the previous speed.
        speed *= koef;
        timeToDestroy -= Time.deltaTime;
        if (timeToDestroy < 0)
        {
            Destroy(gameObject);
        }
    }
}
