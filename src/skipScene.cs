using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cutscene skipper: after a delay, holding the jump button or mouse fills a progress wheel, then
/// fades to the next scene or the saved checkpoint.
/// </summary>
public class skipScene : MonoBehaviour {

    public string nextScene = string.Empty;
    public float timeBeforeSkip;

    public Text skipText;

    public bool forceLoad;
    public float timeBeforeForce = 6;

    private bool canActivateSkip = true;

    public bool checkForCheckpoint;

    private string checkpointScene = string.Empty;

    public bool isMenuCutscene;

    Rewired.Player player;

    void Start()
    {
        player = Rewired.ReInput.players.GetPlayer(0);

        checkpointScene = saveManager.GetString("checkpointScene");
        // With no saved checkpoint the checkpoint falls back to the configured next scene.
        if (checkpointScene == string.Empty) checkpointScene = nextScene;

        // First run overrides the destinations so new players go through permissions and training.
        if (saveManager.GetInt("menuFirstLoaded") == 0)
        {
            if (saveManager.GetInt("permissionsGranted") == 0)
            {
                nextScene = "androidPermissions";
                checkpointScene = "training";
            }
            else
            {
                nextScene = "training";
                checkpointScene = "training";
            }
        }else{
            if (isMenuCutscene)
            {
                // For menu cutscenes on later runs the forced load happens as soon as skipping
                // would unlock.
                timeBeforeForce = timeBeforeSkip;
            }
        }

        // Story state overrides both destinations, so this takes precedence over the first-run
        // routing above.
        if (saveManager.GetInt("chapterFourTwoDone") == 1 && saveManager.GetInt("storyId") == 15)
        {
            nextScene = "flashback-lab";
            checkpointScene = "flashback-lab";
        }
    }

    bool canSkip;

    void Update()
    {
        if (!canSkip)
        {
            if (canActivateSkip)
            {
                timeBeforeSkip -= Time.deltaTime;
                if (timeBeforeSkip <= 0)
                {
                    canSkip = true;

                    if (skipText)
                    skipText.enabled = true;
                }
            }
        }
        else
        {
            if (!skipped)
            {
                // Press starts the wheel; release cancels it. Without a wheel the skip happens at
                // once on press.
                if (Input.GetMouseButtonDown(0) || player.GetButtonDown("Jump"))
                {
                    if (progressWheel.wheel)
                    {
                        progressWheel.wheel.startProgressWheel(1, gameObject);
                    }
                    else
                    {
                        progressWheelFinished(true);
                    }
                }

                if (Input.GetMouseButtonUp(0) || player.GetButtonUp("Jump"))
                {
                    if (progressWheel.wheel)
                    {
                        progressWheel.wheel.stopProgressWheel(false);
                    }
                }
            }
        }

        // Independent of skipping: once the timer runs out the scene loads even if nobody pressed
        // anything; the flag is cleared so it fires once.
        if (forceLoad)
        {
            timeBeforeForce -= Time.deltaTime;

            if (timeBeforeForce <= 0)
            {
                forceLoad = false;
                if (!checkForCheckpoint)
                {
                    GetComponent<faderManager>().fadeToScene(nextScene);
                }
                else
                {
                    GetComponent<faderManager>().fadeToScene(checkpointScene);
                }
            }
        }
    }

    bool skipped;

    /// <summary>
    /// Called back by the progress wheel; false means the hold was interrupted and nothing happens.
    /// </summary>
    public void progressWheelFinished(bool finished)
    {
        if(finished){
            skipped = true;
            if (!checkForCheckpoint)
            {
                GetComponent<faderManager>().fadeToScene(nextScene);
            }
            else
            {
                GetComponent<faderManager>().fadeToScene(checkpointScene);
            }
        }
    }
}
