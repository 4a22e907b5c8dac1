/*
 * Rewrites the label from GameManager's dreamMoney every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyBar : MonoBehaviour
{
    public Text textMoney;

    void Start()
    {
        
    }

    public void Update()
    {
        textMoney.text = GameManager.Instance.dreamMoney.ToString();
    }
}
