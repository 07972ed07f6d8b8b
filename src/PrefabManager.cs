using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class manages, e.g. instantiates produces and pools one type of prefab
/// </summary>
public class PrefabManager<ScriptType> where ScriptType : ObjectTopLevelScript
{

    private GameObject prefab;
    readonly int initialNumberOfObjects;
    readonly int numberOfAdditionalObjects;

    private GameObject rootForAllObjects;

    private GameObject firstObject;

    float pixelsPerWorldUnit;

    string nameForRoot;

    GameMode gameModeDuringCreation;
    GlobalData.ColorBlindMode colorblindModeDuringCreation = GlobalData.ColorBlindMode.normal;

    /// <summary>
    /// Static in a generic class, so there is one pair of lists per ScriptType. Two managers of the
    /// same script type would share these pools.
    /// </summary>
    static List<ScriptType> activeObjects = new List<ScriptType>(500);
    static List<ScriptType> inactiveObjects = new List<ScriptType>(500);

    /// <summary>
    /// Creates one template object plus numberOfInitialObjects - 1 pooled copies, e.g. 300 gives
    /// 299 usable objects. A value below 1 still yields the template and no copies.
    /// </summary>
    public PrefabManager(GameObject prefab, int numberOfInitialObjects, int numberOfObjectsToIncrement, string nameForRoot)
    {
        this.prefab = prefab;
        this.initialNumberOfObjects = numberOfInitialObjects;
        this.numberOfAdditionalObjects = numberOfObjectsToIncrement;
        this.nameForRoot = nameForRoot;
    }

    public float PixelsPerWorldUnit
    {
        get { return pixelsPerWorldUnit; }
    }


    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<ScriptType> GetActiveObjects()
    {
        return activeObjects;
    }

    public bool ObjectsMustBeRedone()
    {
        //changing the game modeDuring Creation means going from 2D to 3D or vice versa => must redo objects
        //changing colorblind mode means direct color change => must redo objects
        if (colorblindModeDuringCreation != GlobalData.GetCurrentColorBlindMode() || gameModeDuringCreation != GlobalData.GameMode)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// initializes object, both initial one as well as the initial number of remaining objects
    /// </summary>
    public void initializeObjects()
    {
        // Null on the first call. On a rebuild, everything from the previous build is destroyed
        // first.
        if (firstObject != null)
        {
            destroyAllObjects();
        }

        pixelsPerWorldUnit = GlobalData.getPixelPerWorldUnit();
        colorblindModeDuringCreation = GlobalData.GetCurrentColorBlindMode();
        gameModeDuringCreation = GlobalData.GameMode;

        //create the root which acts as a parent for all objects
        rootForAllObjects = new GameObject(nameForRoot + " at " + pixelsPerWorldUnit + " pixelsPerWorldUnit");
        MonoBehaviour.DontDestroyOnLoad(rootForAllObjects);

        // The template must exist first, because every pooled copy is cloned from it.
        produceFirstObject();
        produceMoreObjects(initialNumberOfObjects - 1);
    }

    public void destroyAllObjects()
    {
        //destroy all game objects
        for (int i = 0; i < activeObjects.Count; i++)
        {
            activeObjects[i].destroyObject();
        }

        for (int i = 0; i < inactiveObjects.Count; i++)
        {
            inactiveObjects[i].destroyObject();
        }

        activeObjects.Clear();
        inactiveObjects.Clear();

        // The template is in neither list, so it is destroyed separately.
        firstObject.GetComponent<ScriptType>().destroyObject();
        MonoBehaviour.Destroy(rootForAllObjects);
    }


    public ScriptType getInactiveObjectScript()
    {
        // When the pool is empty it grows by numberOfAdditionalObjects. With 0 the index below
        // would be -1.
        if (inactiveObjects.Count == 0)
        {
            produceMoreObjects(numberOfAdditionalObjects);
            //the following method call notifies the game that now more objects (of a certain kind)
            //are about, so the game knows to increase the drawCall time (otherwise, the droplet texture may
            //not be drawn onto the animal)
            GlobalPrefabManager.prefabManagerHasProducedMoreObjects<ScriptType>(this);
        }

        //delete object from pool
        int objectIndex = inactiveObjects.Count - 1;
        // Taking from the end avoids shifting the list.
        ScriptType script = inactiveObjects[objectIndex];
        inactiveObjects.RemoveAt(objectIndex);

        //make it part of the active pool again
        activeObjects.Add(script);

        // Activated before resetObject so the reset runs on a live object.
        script.gameObject.SetActive(true);
        script.resetObject();

        return script;
    }


    /// <summary>
    /// Produces new object, by making a copy of the first/prefab objectm, using its position, rotation etc
    /// </summary>
    private void produceFirstObject()
    {
        firstObject = MonoBehaviour.Instantiate<GameObject>(prefab);
        firstObject.transform.parent = rootForAllObjects.transform;

        // Runs once on the template only. Clones inherit its state through Instantiate.
        ScriptType script = firstObject.GetComponent<ScriptType>();
        //this method can be used for special initializations that only need to be done once for the prefab and
        //not each time a new object is produced for the pool (because each new object will take the
        //variables established with that method)
        script.initializeObjectFirstTime();

        // The template stays inactive and is never handed out.
        script.gameObject.SetActive(false);
    }


    private void produceMoreObjects(int amount)
    {
        //put more copies into the inactive object pool
        for (int i = 0; i < amount; i++)
        {
            // Cloned from the template rather than the prefab, so its first-time setup carries
            // over.
            GameObject newObject = MonoBehaviour.Instantiate<GameObject>(firstObject);
            newObject.transform.parent = rootForAllObjects.transform;

            ScriptType script = newObject.GetComponent<ScriptType>();
            script.initializeVariablesForCopy();

            inactiveObjects.Add(script);

            newObject.SetActive(false);
        }
    }

    /// <summary>
    /// Deactivates the object, so it can be reused
    /// </summary>
    /// <param name="script"></param>
    public void deactivate(ScriptType script)
    {
        script.gameObject.SetActive(false);
        // Remove searches the list, so each call costs up to the number of active objects.
        activeObjects.Remove(script);
        inactiveObjects.Add(script);
    }

    /// <summary>
    /// Moves every active object to the inactive pool without destroying it.
    /// </summary>
    public void deactivateAllObjects()
    {
        for (int i = 0; i < activeObjects.Count; i++)
        {
            activeObjects[i].gameObject.SetActive(false);
            inactiveObjects.Add(activeObjects[i]);
        }

        activeObjects.Clear();
    }


    /// <summary>
    /// The owner must call these each frame. Only active objects are updated.
    /// </summary>
    public void UpdateObjectsCustom()
    {
        for (int i = 0; i < activeObjects.Count; i++)
        {
            activeObjects[i].UpdateCustom();
        }
    }

    public void FixedUpdateObjectsCustom()
    {
        for (int i = 0; i < activeObjects.Count; i++)
        {
            activeObjects[i].FixedUpdateCustom();
        }
    }



    public int getNumberOfActiveObjects()
    {
        return activeObjects.Count;
    }
}
