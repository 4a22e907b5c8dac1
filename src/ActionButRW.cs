/*
 * Makes a button drift around its local origin. Start picks a random target 30 to 50 units away in
 * a random direction, and each frame Update eases the button toward it with SmoothDamp. Once the
 * button is within 2 units of the target on both x and y, a new target and new easing settings are
 * picked. setText copies butText into the first Text found under the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionButRW : MonoBehaviour
{
    public CollideAndUseZone ZoneObj;
    public GameObject button;
    public string butName = string.Empty;
    public string butText = string.Empty;
    private Text buttonText;
    private Vector3 newPos;
    private float smoothTime = 1f;
    private float maxSpeed = 30f;
    private Vector3 velocity = Vector3.zero;
    public void setText()
    {
        buttonText = button.GetComponentInChildren<Text>();
        buttonText.text = butText;
    }

    void Start()
    {
        Button butIcon = button.GetComponent<Button>();
        SetNewButPositions();
    }
    void SetNewButPositions()
    {
        smoothTime = Random.Range(0.2f, 0.5f);
        maxSpeed = Random.Range(20, 35);

        float someAng = Random.Range(0, 360);
        // Rotating (r, 0, 0) about z gives a point at distance r. For example, r = 40 and angle 90
        // give about (0, 40, 0). The int overloads of Random.Range exclude the upper bound, so the
        // angle is 0 to 359.
        newPos = Quaternion.Euler(0, 0, someAng) * new Vector3(Random.Range(30, 50), 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (Mathf.Abs(button.transform.localPosition.x - newPos.x) < 2)
        {
            if (Mathf.Abs(button.transform.localPosition.y - newPos.y) < 2)
            {
                SetNewButPositions();
            }
        }

        button.transform.localPosition = Vector3.SmoothDamp(button.transform.localPosition, newPos, ref velocity, smoothTime, maxSpeed);

    }

}
