#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

public class AdditionalOptionCirclerCollider : MonoBehaviour
{


    public OptionCircler  master;
    public MapPresenter mapPresenter;

    public void OnHover(bool isOver)
    {
        if (master != null)
        {
            master.OnHover(isOver);
        }
        if (mapPresenter != null)
        {
            mapPresenter.OnHover(isOver);
        }
    }
}
