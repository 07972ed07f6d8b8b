using UnityEngine;

public class TeachPlayerToPauseByTouch : MonoBehaviour
{
    public MoveInPlaceWithCurve fullMessage;

    private float timeStartedShowing;
    public bool alwaysShowMessageForTestPurposes;

    private bool messageNoLongerNeedsShowing;

    private float maximumTimeToShowMessage = 20;

    private const string MessageNoLongerNeedsShowingSaveKey = "TeachPlayerPauseByTouchMessageNoLongerNeedsShowing";

    private void Start()
    {
        Initialize();
        
    }

    private bool initialized = false;

    private void Initialize()
    {
        if (!initialized) {
            if (PlayerPrefsWrapper.HasKey(MessageNoLongerNeedsShowingSaveKey)) {
                messageNoLongerNeedsShowing = true;
            }else{
                messageNoLongerNeedsShowing=false;
            }
            initialized = true;
        }
    }

    void Update()
    {

        if (fullMessage.gameObject.activeInHierarchy && Time.time - timeStartedShowing > maximumTimeToShowMessage) {
            if (fullMessage.state == MoveInPlaceWithCurve.MovementState.idle)
                HideMessageOverTime(false);
        }

        if (fullMessage.gameObject.activeInHierarchy) {
            fullMessage.CustomUpdate();
        }


    }

    private bool wasPresentedToUser=false;

    public void TriggerMessageIfRequired()
    {
        Initialize();

        bool weWantToShowTheMessage=false;


        if (PlatformHelper.IsEditorOrLiveNXPlatform()) {
#if UNITY_EDITOR
            if (Input.GetKeyDown (KeyCode.A)) {
                weWantToShowTheMessage = true;
            }
#endif
        } else {
            weWantToShowTheMessage = MicroButtonManager.Instance.anyBigButtonsInUse();
        }

        if (alwaysShowMessageForTestPurposes || weWantToShowTheMessage && !messageNoLongerNeedsShowing) {
            fullMessage.putAtVisiblePositionImmediately();
            timeStartedShowing = Time.time;
            wasPresentedToUser = true;
        } else {
            fullMessage.gameObject.SetActive(false);
        }
    }

    public void HideMessageOverTime(bool activelyTriggeredByPlayer)
    {
        if (fullMessage.gameObject.activeInHierarchy)
            fullMessage.moveToInvisiblePosition();

        if (wasPresentedToUser && activelyTriggeredByPlayer && !messageNoLongerNeedsShowing) {
            PlayerPrefsWrapper.SetInt(MessageNoLongerNeedsShowingSaveKey, 1);
            messageNoLongerNeedsShowing = true;
        }
    }

    public bool IsShowing()
    {
        return fullMessage.gameObject.activeInHierarchy;
    }
}
