/*
 * Moves a ball at a constant speed. CustomStart colours its graphic and launches it in a random
 * direction in the XY plane. FixedUpdateCustom is called by the controller each physics step and
 * rescales whatever velocity the physics left back to speed.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.UI;



public class BouncingBall : MonoBehaviour
{
    BouncingBallGraphic graphic;
    public float speed;

    Vector3 lastVelocity = Vector3.zero;
    public float maxXPosition;
    public float maxYPosition;



    // Use this for initialization
    public void CustomStart ()
    {
        graphic = GetComponentInChildren<BouncingBallGraphic>();
        graphic.CustomStart();
        Vector3 randomDirection = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f);
        GetComponent<Rigidbody>().velocity = randomDirection.normalized * speed;
	}

    // Update is called once per frame
    void Update () {

    }

    internal void FixedUpdateCustom()
    {
        // A stopped ball takes back the velocity saved at the end of the previous step instead of
        // staying still.
        if (GetComponent<Rigidbody>().velocity.magnitude <= 0)
        {
            GetComponent<Rigidbody>().velocity = lastVelocity;
        }
        GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity.normalized * speed;

        lastVelocity = GetComponent<Rigidbody>().velocity;
    }
}
