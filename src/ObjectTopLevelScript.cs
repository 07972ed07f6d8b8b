/*
 * Abstract MonoBehaviour base that requires reset, deactivate, destroy, first-time and copy
 * initialization, and custom update hooks from each subclass.
 */
using UnityEngine;

public abstract class ObjectTopLevelScript : MonoBehaviour {

	public abstract void resetObject();
	
	public abstract void deactivateObject();
	
	public abstract void destroyObject();
	
	public abstract void initializeObjectFirstTime();

    public abstract void initializeVariablesForCopy();
	
	public abstract void UpdateCustom();
	
	public abstract void FixedUpdateCustom();

}
