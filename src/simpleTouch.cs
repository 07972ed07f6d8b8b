using UnityEngine;

public class simpleTouch : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// OnPress, OnClick and OnHover all log the same text, so the log can't tell them apart.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        Debug.Log("pressed");
    }
    public void OnClick()
    {
        Debug.Log("pressed");
    }

    public void OnHover(bool isOver)
    {
        Debug.Log("pressed");
    }
}
