using UnityEngine;

/// <summary>
/// Attach to the pre-game scenes
/// </summary>
public class DeleteAllLocalDataButton : MonoBehaviour
{
    public bool YouNeedToEnableThisByCommentingIn = true;

}
