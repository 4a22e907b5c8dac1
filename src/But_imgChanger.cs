/*
 * Shows the first nowImgNum images and hides the rest. For example, 2 shows imgs[0] and imgs[1].
 * Start applies the value set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class But_imgChanger : MonoBehaviour
{
    public GameObject[] imgs;
    public int nowImgNum;
    void Start()
    {
        ChangeImage(nowImgNum);
    }
    public void ChangeImage(int someInt)
    {
        nowImgNum = someInt;
        for (int i = 0; i < imgs.Length; i++)
        {
            if (i < nowImgNum)
            {
                imgs[i].SetActive(true);
            }
            else
            {
                imgs[i].SetActive(false);
            }
        }
    }
}
