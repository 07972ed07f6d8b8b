/*
 * Scales this object's x and y by the global map zoom.
 */
using UnityEngine;

public class sizeControllerRainbowArena : MonoBehaviour {

    public void init()
    {
        float size = GlobalData.getMapZoom();
		
        this.transform.localScale = new Vector3(size, size, 1);
    }


}
