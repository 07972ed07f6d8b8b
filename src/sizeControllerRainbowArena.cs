using UnityEngine;

public class sizeControllerRainbowArena : MonoBehaviour {

    public void init()
    {
        float size = GlobalData.getMapZoom();
        float x = size;
		
        this.transform.localScale = new Vector3(x, x, 1);
    }


}
