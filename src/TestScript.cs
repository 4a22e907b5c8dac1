using UnityEngine;
using System;

public class TestScript : MonoBehaviour
{
    SpriteRenderer tempRend;
    public bool ifSortOnce;
    public bool ifSort = true;
    public bool autoPaddingZ;
    public float paddingZ;
    private float randomCount = 10;
    


    public int sortingOrderNum { get; set; }

    void Start () {
        randomCount = UnityEngine.Random.value * .3f;
        tempRend = GetComponent<SpriteRenderer>();
        // Cancels the sprite's own local z, so sorting follows the remaining z.
        if( autoPaddingZ ) paddingZ = -transform.localPosition.z;
        if(ifSortOnce && ifSort){
            // Order is -(z + padding) * 100, truncated: z 1.25 with no padding gives -125, so a
            // larger z draws further back.
            sortingOrderNum = (int)(transform.position.z * 100 +  paddingZ * 100) * -1;  
            tempRend.sortingOrder = sortingOrderNum;
            // Disabling the component stops LateUpdate.
            this.enabled = false;
        }
    }

    public void turnON(){
        ifSort = true;
    }
    public void turnOFF(int someInt = 0){
        ifSort = false;
        tempRend.sortingOrder = someInt;
    }

    void LateUpdate()
    {
        if( !ifSort) return;

        if( ifSortOnce) return;
        randomCount -= Time.deltaTime;
        if( randomCount > 0 ) return;
        // After the first pass, the order is recomputed every 0.3 seconds instead of every frame.
        randomCount = .3f;
        sortingOrderNum = (int)(transform.position.z * 100 +  paddingZ * 100) * -1;
        tempRend.sortingOrder = sortingOrderNum;
    }

    public void EnableLayerSort(bool someBool){
        ifSort = someBool;
        if(!ifSort){
            GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            tempRend.sortingOrder = 0;
        }else{
            // A sorting layer named "Player" must exist.
            GetComponent<SpriteRenderer>().sortingLayerName = "Player";
        }
    }
    
}
