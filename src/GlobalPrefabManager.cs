/*
 * Holds the prefab references and lazily built, process-wide pools for ink droplets, blasts,
 * normal avatars and evil avatars, plus one touch-input border instance. Each getter builds its
 * manager on the first call. On later calls it rebuilds the objects in place when the current
 * pixels-per-world-unit differs from the value recorded at creation, or when the manager reports
 * that it must be redone. The prefab fields must be assigned, as GlobalVariablesSetter.customStart
 * does, before the first getter call, because each manager stores the prefab reference when it is
 * constructed. Pools report growth back through prefabManagerHasProducedMoreObjects, which updates
 * the running counts and forwards droplet growth to the avatar managers.
 */
using UnityEngine;

public class GlobalPrefabManager
{
    public static GameObject InkDroppletPrefab;
    /// <summary>
    /// Pool size at creation: 300, lowered to 150 by the static constructor when
    /// IsEditorOrLiveNXPlatform returns false.
    /// </summary>
    static int initialNumberOfInkDropplets = 300;
    static int numberOfAditionalInkDropplets = 1;
    /// <summary>
    /// Running total of droplets. It starts at the initial size and rises by
    /// numberOfAditionalInkDropplets each time the pool grows, so 150 becomes 151 after the first
    /// growth.
    /// </summary>
    static int currentNumberOfDropplets = initialNumberOfInkDropplets;

    public static GameObject BlastPrefab;
    static int initialNumberOfBlasts = 20;
    static int numberOfAditionalBlasts = 1;
    /// <summary>
    /// Same bookkeeping for blasts, for example 20 becoming 21 after one growth. No property
    /// exposes this count.
    /// </summary>
    static int currentNumberOfBlasts = initialNumberOfBlasts;

    public static GameObject playerAvatarPrefab;
    public static GameObject touchInputBorderPrefab;

    /// <summary>
    /// Created on the first getTouchInputBorder call and then reused.
    /// </summary>
    static TouchInputBorder touchInputBorder = null;


    static PrefabManager<InkDroppletScript> inkDroppletManager = null;
    static PrefabManager<BlastScript> blastManager = null;
    static PlayerAvatarManager playerAvatarManager = null;
    static PlayerAvatarManager evilPlayerAvatarManager = null;


    /// <summary>
    /// Static field initializers run before this body, so both droplet fields are reassigned
    /// together. Setting only the initial value would leave currentNumberOfDropplets at 300.
    /// </summary>
    static GlobalPrefabManager()
    {
        if (!PlatformHelper.IsEditorOrLiveNXPlatform())
        {
            currentNumberOfDropplets = initialNumberOfInkDropplets = 150;
        }
    }

    /// <summary>
    /// Read before the droplet pool exists, this returns the initial size. Afterwards it includes
    /// every growth step.
    /// </summary>
    public static int CurrentNumberOfDropplets
    {
        get { return currentNumberOfDropplets; }
    }

    public static PrefabManager<InkDroppletScript> getInkDroppletManager()
    {
        if (inkDroppletManager == null) 
        {
            // The manager is built only while the field is null. No growth can have been counted
            // yet, so the current count still equals the initial count here.
            inkDroppletManager = new PrefabManager<InkDroppletScript>(InkDroppletPrefab, currentNumberOfDropplets, numberOfAditionalInkDropplets, "inkDropplets");
            inkDroppletManager.initializeObjects();
        }
        else if (inkDroppletManager.PixelsPerWorldUnit != GlobalData.getPixelPerWorldUnit() || inkDroppletManager.ObjectsMustBeRedone())
        {
            // ObjectsMustBeRedone checks colorblind mode and game mode. initializeObjects destroys
            // the existing objects first, so scripts handed out earlier no longer exist after a
            // rebuild.
            inkDroppletManager.initializeObjects();
        }


        return inkDroppletManager;
    }

    public static PrefabManager<BlastScript> getBlastManager()
    {
        if (blastManager == null)
        {
            blastManager = new PrefabManager<BlastScript>(BlastPrefab, currentNumberOfBlasts, numberOfAditionalBlasts, "blasts");
            blastManager.initializeObjects();
        }
        else if (blastManager.PixelsPerWorldUnit != GlobalData.getPixelPerWorldUnit() || blastManager.ObjectsMustBeRedone())
        {
            blastManager.initializeObjects();
        }

        return blastManager;
    }

    public static PlayerAvatarManager getPlayerAvatarManager()
    {
        if (playerAvatarManager == null)
        {
            // false selects normal avatars. The evil manager below uses the same prefab with true.
            playerAvatarManager = new PlayerAvatarManager(playerAvatarPrefab, false);
            playerAvatarManager.loadAvatars();
        }
        else if (playerAvatarManager.PixelsPerWorldUnit != GlobalData.getPixelPerWorldUnit() || playerAvatarManager.AvatarsMustBeRedone())
        {
            // For avatars the rebuild depends only on pixel density and colorblind mode. Game mode
            // is not checked, unlike the pools.
            playerAvatarManager.loadAvatars();
        }
        return playerAvatarManager;
    }

    public static PlayerAvatarManager getEvilPlayerAvatarManager()
    {
        if (evilPlayerAvatarManager == null)
        {
            evilPlayerAvatarManager = new PlayerAvatarManager(playerAvatarPrefab, true);
            evilPlayerAvatarManager.loadAvatars();
        }
        else if (evilPlayerAvatarManager.PixelsPerWorldUnit != GlobalData.getPixelPerWorldUnit() || evilPlayerAvatarManager.AvatarsMustBeRedone())
        {
            evilPlayerAvatarManager.loadAvatars();
        }
        return evilPlayerAvatarManager;
    }


    public static TouchInputBorder getTouchInputBorder()
    {
        if (touchInputBorder == null)
        {
            // The prefab must carry a TouchInputBorder component for the cached reference to be
            // set.
            GameObject border = MonoBehaviour.Instantiate<GameObject>(touchInputBorderPrefab);
            touchInputBorder = border.GetComponent<TouchInputBorder>();
        }

        return touchInputBorder;
    }

    /// <summary>
    /// Returns pooled objects to the inactive state without destroying them. Managers that were
    /// never created are skipped.
    /// </summary>
    public static void deactivateAllGameObjects()
    {
        if (inkDroppletManager != null)
        {
            inkDroppletManager.deactivateAllObjects();
        }

        if (blastManager != null)
        {
            blastManager.deactivateAllObjects();
        }

        if (playerAvatarManager != null)
        {
            playerAvatarManager.deactivateAllAvatars();
        }

        if (evilPlayerAvatarManager != null)
        {
            evilPlayerAvatarManager.deactivateAllAvatars();
        }
    }


    //only used for the PrefabManagers for InkDropplets and Blasts, because the new instances
    //may need a longer draw call time
    internal static void prefabManagerHasProducedMoreObjects<ScriptType>(PrefabManager<ScriptType> manager) where ScriptType : ObjectTopLevelScript
    {
        // The sender is matched against the stored instances. A manager held in neither field
        // changes no counter.
        if (manager.Equals(inkDroppletManager))
        {
            currentNumberOfDropplets += numberOfAditionalInkDropplets;

            //notify the playerAvatarManagers, too
            if (playerAvatarManager != null)
            {
                playerAvatarManager.notifyOfMoreInkDroppletsProduced();
            }

            if (evilPlayerAvatarManager != null)
            {
                evilPlayerAvatarManager.notifyOfMoreInkDroppletsProduced();
            }
        }
        else if (manager.Equals(blastManager))
        {
            // Blast growth is counted, but no avatar manager is notified.
            currentNumberOfBlasts += numberOfAditionalBlasts;
        }
    }

}
