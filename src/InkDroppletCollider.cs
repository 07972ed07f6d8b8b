/*
 * InitializeLayers copies this object's layer into one shared static field chosen by its kind
 * flag. It checks the normal kind first, then team 1, then team 2, and leaves all three unchanged
 * if no flag is set.
 */
using UnityEngine;

public class InkDroppletCollider : MonoBehaviour
{
    public static int normalLayer = 0;
    private bool isNormalCollider;
    private bool isTeam1Collider;
    private bool isTeam2Collider;
    public static int team1Layer;
    public static int team2Layer;
    public InkDroppletScript inkDroppletScript;
    public SphereCollider ownCollider;
    public GameObject ownGameObject;

    public void InitializeLayers()
    {
        if (isNormalCollider)
        {
            InkDroppletCollider.normalLayer = gameObject.layer;
        }
        else if (isTeam1Collider)
        {
            team1Layer = gameObject.layer;
        }
        else if (isTeam2Collider)
        {
            team2Layer = gameObject.layer;
        }
    }
}
