/*
 * Copies inspector settings into static fields on Awake, so other code can query demo behaviour
 * through static methods without a reference to the component. Update flips runtime flags when
 * their keys are pressed. Every query except ShouldSimulateInput is combined with the demo mode
 * flag, so with it off they all return false. blockDying and simulateInputs start on, so a key
 * press is needed to turn them off.
 */
using UnityEngine;

public class DemoMode : MonoBehaviour {

    [SerializeField]
    private KeyCode inputForSimulatedInput;

    private static KeyCode inputForSimulatedInputStatic = KeyCode.I;

    [SerializeField]
    private float secondsBetweenSimulatedInputs = 2;
    private static float secondsBetweenSimulatedInputsStatic = 2;

    [SerializeField]
    private bool simulatePlayerSelectInputsReallyFastToBreakStuff;

    [SerializeField]
    private KeyCode inputForDeathAllowed;

    [SerializeField]
    private KeyCode inputForForceCircleStay;

    [SerializeField]
    private bool demoModeActive;

    [SerializeField]
    private bool useTouchButtonWidthForKeyboardInputBorder;

    [SerializeField]
    private bool hideQuitButton;

    [SerializeField]
    private bool populateDatabaseWithRandomValues;
    

    private static bool demoModeActiveStatic;
    private static KeyCode inputForDeathAllowedStatic;
    /// <summary>
    /// Starts true, so while demo mode is active dying stays blocked until the death key is pressed
    /// once.
    /// </summary>
    private static bool blockDying = true;
    private static bool forceCircleStay = false;
    private static bool useTouchButtonWidthForKeyboardInputBorderStatic = false;
    private static bool hideQuitButtonStatic = false;
    private static bool populateDatabaseWithRandomValuesStatic = false;
    

    private static bool simulateInputs = true;
    private static bool simulatePlayerSelectInputsReallyFastToBreakStuffStatic = false;


	// Use this for initialization
	void Awake () {
        // Statics are shared by all instances, so if several DemoMode components exist the last
        // one to wake decides the values. The force-circle key has no static copy, and Update
        // reads this instance's field.
        demoModeActiveStatic = demoModeActive;
        inputForSimulatedInputStatic = inputForSimulatedInput;
        secondsBetweenSimulatedInputsStatic = secondsBetweenSimulatedInputs;
        inputForDeathAllowedStatic = inputForDeathAllowed;
        useTouchButtonWidthForKeyboardInputBorderStatic = useTouchButtonWidthForKeyboardInputBorder;
        hideQuitButtonStatic = hideQuitButton;
        simulatePlayerSelectInputsReallyFastToBreakStuffStatic = simulatePlayerSelectInputsReallyFastToBreakStuff;
        populateDatabaseWithRandomValuesStatic = populateDatabaseWithRandomValues;
    }

    void Update()
    {
        // GetKeyDown fires once per press, so each press flips the flag and the same key switches
        // it back.
        if (Input.GetKeyDown(inputForDeathAllowedStatic)) {
            blockDying = !blockDying;
        }

        if (Input.GetKeyDown(inputForSimulatedInputStatic)) {
            simulateInputs = !simulateInputs;
        }

        if (Input.GetKeyDown(inputForForceCircleStay)) {
            forceCircleStay = !forceCircleStay;
        }
    }

    public static bool ShouldSimulateInput() {

        
        if (InputSimulationEnabled()) {
            float realWaitingTime = secondsBetweenSimulatedInputsStatic;
            if (simulatePlayerSelectInputsReallyFastToBreakStuffStatic) {
                realWaitingTime = 0.01f;
            }


            // This is a per-frame chance that yields on average one simulated input per
            // realWaitingTime seconds: at 60 fps with 2 s it is about 0.0167 / 2 ≈ 0.008. With the
            // fast flag the wait is 0.01 s, so the chance, about 1.67, is at least any value Range
            // can return and every frame fires.
            float chance = Time.deltaTime / realWaitingTime;
            float rand = UnityEngine.Random.Range(0f, 1f);
            return chance >= rand;
        }
        return false;
    }

    public static bool InputSimulationEnabled() {
        // Needs demo mode, an existing UniversalGameController in the paused gamestate and the
        // toggle left on. The fast flag lifts only the paused check.
        return demoModeActiveStatic 
               && UniversalGameController.Instance != null 
               && (UniversalGameController.Instance.gamestate==UniversalGameController.Gamestate.paused || simulatePlayerSelectInputsReallyFastToBreakStuffStatic)
               && simulateInputs;
    }

    public static bool DyingIsBlocked() {
        return demoModeActiveStatic
                && blockDying;
    }

    public static bool ForceCircleStay() {
        return demoModeActiveStatic
                && forceCircleStay;
    }

    public static bool DemoModeActivated() {
        return demoModeActiveStatic;
    }

    public static bool UseTouchButtonWidthForKeyboardInputBorder() {
        return demoModeActiveStatic
               && useTouchButtonWidthForKeyboardInputBorderStatic;
    }

    public static bool HideQuitButton()
    {
        return demoModeActiveStatic
               && hideQuitButtonStatic;
    }

    public static bool PopulateDatabaseWithRandomValues()
    {
        return demoModeActiveStatic
               && populateDatabaseWithRandomValuesStatic;
    }
}
