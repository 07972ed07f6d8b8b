using UnityEngine;

/// <summary>
/// This one waits because otherwise localization errors occur
/// </summary>
public class StartMainMenuScene : MonoBehaviour
{

    int updates = 0;

    private void Update()
    {
        updates++;
        if (updates == 3) {
            Application.LoadLevel("PreloadingScene");
        }
    }

}
