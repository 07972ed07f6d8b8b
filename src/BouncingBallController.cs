/*
 * Spawns a set of bouncing balls and drives them. Start builds the list from initialBall plus
 * numberOfBalls - 1 clones. FixedUpdate then calls each ball's FixedUpdateCustom once per physics
 * step.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.SceneManagement;

using UnityEngine.UI;



public class BouncingBallController : MonoBehaviour
{
    public int numberOfBalls = 10;
    public BouncingBall initialBall;

    List<BouncingBall> balls;
    // Use this for initialization
    void Start ()
    {
        CustomStart();
    }

    private void CustomStart()
    {
        Debug.Log("start");
        balls = new List<BouncingBall>();
        balls.Add(initialBall);
        initialBall.CustomStart();
        // Starts at 1 because initialBall already counts as one ball: with 10 this makes 9 clones,
        // and a value of 1 or less leaves only the initial ball.
        for (int i = 1; i < numberOfBalls; i++)
        {
            GameObject newBall = Instantiate(initialBall.gameObject);
            // Clones are parented to the controller and copy the initial ball's local position and
            // scale, so all balls start at the same spot.
            newBall.transform.parent = this.transform;
            newBall.transform.localPosition = initialBall.transform.localPosition;
            newBall.transform.localScale = initialBall.transform.localScale;
            BouncingBall ball = newBall.GetComponent<BouncingBall>();
            ball.CustomStart();
            balls.Add(ball);
        }
    }

    // Update is called once per frame
    void FixedUpdate ()
    {
        for (int i = 0; i < balls.Count;i++)
        {
            balls[i].FixedUpdateCustom();
        }
     
    }


}
