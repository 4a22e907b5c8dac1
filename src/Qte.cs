/*
 * Base for quick-time events, where subclasses override Start, PushButton and Update and report
 * the result to backScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class Qte : MonoBehaviour
{
    public GameObject FirstBut;

    public GameObject backScript;

    public string butToHit = "Submit";

    public virtual void Start()
    {

    }


    public virtual void PushButton()
    {

    }

    public virtual void Update()
    {

    }

}
