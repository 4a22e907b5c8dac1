/*
 * Drives a SpriteRenderer's sortingOrder from the object's world z. It does this either once at
 * start, which then disables the component, or every 0.3 s in LateUpdate, with a random first
 * delay of at most 0.3 s. turnON, turnOFF and EnableLayerSort switch sorting from outside.
 */
using UnityEngine;
using System;

public class TestScript : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    public bool ifSortOnce;
    public bool ifSort = true;
    public bool autoPaddingZ;
    public float paddingZ;
    private float sortTimer = 10;
    


    public int sortingOrderNum { get; set; }

    void Start () {
        sortTimer = UnityEngine.Random.value * .3f;
        spriteRenderer = GetComponent<SpriteRenderer>();
        // paddingZ cancels the local z, so the order follows the world z minus this object's local
        // z offset.
        if( autoPaddingZ ) paddingZ = -transform.localPosition.z;
        if(ifSortOnce && ifSort){
            sortingOrderNum = (int)(transform.position.z * 100 +  paddingZ * 100) * -1;  
            spriteRenderer.sortingOrder = sortingOrderNum;
            this.enabled = false;
        }
    }

    public void turnON(){
        ifSort = true;
    }
    public void turnOFF(int sortingOrder = 0){
        ifSort = false;
        spriteRenderer.sortingOrder = sortingOrder;
    }

    void LateUpdate()
    {
        if( !ifSort) return;

        if( ifSortOnce) return;
        sortTimer -= Time.deltaTime;
        if( sortTimer > 0 ) return;
        sortTimer = .3f;
        // The order is minus 100 times (z + paddingZ), truncated toward zero. For example, z 2.567
        // with padding 0 gives 256.7, then 256, then -256, so larger z draws behind.
        sortingOrderNum = (int)(transform.position.z * 100 +  paddingZ * 100) * -1;
        spriteRenderer.sortingOrder = sortingOrderNum;
    }

    public void EnableLayerSort(bool someBool){
        ifSort = someBool;
        if(!ifSort){
            GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            spriteRenderer.sortingOrder = 0;
        }else{
            GetComponent<SpriteRenderer>().sortingLayerName = "Player";
        }
    }
    
}
