/*
 * Builds one hidden avatar per player color under a root object that survives scene loads. The
 * constructor chooses a normal or evil variant. loadAvatars records the pixel density and
 * colorblind mode it used, and GlobalPrefabManager compares these with current settings through
 * PixelsPerWorldUnit and AvatarsMustBeRedone to decide on a rebuild. Callers look avatars up by
 * color or take a copy of the list. Deactivation and ink-droplet growth notices are forwarded to
 * every avatar.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAvatarManager {

    public GameObject playerAvatarPrefab;

    List<PlayerAvatarScript> avatarScripts = new List<PlayerAvatarScript>();

    GameObject rootForAllPlayers;

    float pixelsPerWorldUnit;
    /// <summary>
    /// Snapshot that AvatarsMustBeRedone compares against. Game mode is not recorded.
    /// </summary>
    GlobalData.ColorBlindMode colorblindModeDuringCreation;

    bool evil;

    public PlayerAvatarManager(GameObject playerAvatarPrefab, bool evil)
    {
        this.evil = evil;
        this.playerAvatarPrefab = playerAvatarPrefab;
    }

    public float PixelsPerWorldUnit
    {
        get { return pixelsPerWorldUnit; }
    }


    public bool AvatarsMustBeRedone()
    {
        if (colorblindModeDuringCreation != GlobalData.GetCurrentColorBlindMode())
        {
            return true;
        }

        return false;
    }

    public void loadAvatars()
    {
        if (evil)
        {
            // The static flag on GraphicsPlayerBody is reset to false before each evil rebuild.
            GraphicsPlayerBody.EvilColorsHaveBeenSetupForThisPrefabManager = false;
        }

        pixelsPerWorldUnit = GlobalData.getPixelPerWorldUnit();
        colorblindModeDuringCreation = GlobalData.GetCurrentColorBlindMode();

        // On a rebuild, the old avatar objects and their root are destroyed before new ones are
        // made.
        if (avatarScripts.Count != 0)
        {
            for (int i = 0; i < avatarScripts.Count; i++)
            {
                MonoBehaviour.Destroy(avatarScripts[i].gameObject);
            }
            avatarScripts.Clear();
            MonoBehaviour.Destroy(rootForAllPlayers);
        }

        string rootNamePrefix = "Avatars";
        if (evil)
        {
            rootNamePrefix = "EvilAvatars";
        }

        // The name includes the density, for example "EvilAvatars at 100 pixelsPerWorldUnit".
        rootForAllPlayers = new GameObject(rootNamePrefix + " at " + pixelsPerWorldUnit + " pixelsPerWorldUnit");
        // The avatars are parented to this root, so keeping the root alive across scene loads
        // keeps them alive too.
        MonoBehaviour.DontDestroyOnLoad(rootForAllPlayers);

        List<ColorContainer> playerColors = GlobalColors.getPlayerColorsCopy();

        avatarScripts = new List<PlayerAvatarScript>();

        for (int i = 0; i < playerColors.Count; i++)
        {
            // One avatar per color in list order, so index i in avatarScripts corresponds to
            // player color i.
            GameObject newAvatar = MonoBehaviour.Instantiate<GameObject>(playerAvatarPrefab);

            PlayerAvatarScript script = newAvatar.GetComponent<PlayerAvatarScript>();
            script.setPropertiesAndSetup(playerColors[i]);
            script.transform.parent = rootForAllPlayers.transform;
            
            // Avatars start hidden until a caller activates them.
            script.gameObject.SetActive(false);

            if (evil)
            {
                // makeEvil runs after the color setup, so it applies on top of it.
                script.makeEvil();
            }

            avatarScripts.Add(script);
        }
    }

    public bool IsEvil()
    {
        return evil;
    }

    public List<PlayerAvatarScript> getPlayerAvatarsCopy()
    {
        // Copies the list, not the avatars: callers may reorder or trim the copy, but the scripts
        // are shared with the manager.
        List<PlayerAvatarScript> copy = new List<PlayerAvatarScript>(avatarScripts);
        return copy;
    }

    public PlayerAvatarScript getPlayerAvatarForColor(ColorContainer color)
    {
        for (int i = 0; i < avatarScripts.Count; i++)
        {
            // The first match is returned. If no avatar's color matches, the method returns null.
            if (avatarScripts[i].PlayerColor.sameColor(color))
            {
                return avatarScripts[i];
            }
        }
        return null;
    }

    public void deactivateAllAvatars()
    {
        for (int i = 0; i < avatarScripts.Count; i++)
        {
            avatarScripts[i].gameObject.SetActive(false);
        }
    }


    //this method only gets called when the number of inkDropplets has been incremented because of a
    //call from one of the inkDroppletManagers, so it is always true
    //PlayerAvatarPrefabmanagers use more InkDropplet objects, so they
    //need a longer draw call time
    internal void notifyOfMoreInkDroppletsProduced()
    {
        for (int i = 0; i < avatarScripts.Count; i++)
        {
            avatarScripts[i].notifyOfMoreInkDroppletsProduced();
        }
    }
}
