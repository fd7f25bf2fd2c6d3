/*
 * Debug options panel for tuning the player and the enemy while the game runs. Each slider and its
 * label belong to one setting, and its Change method rounds the value, writes it back to the
 * slider, applies it to PlayerController or EnemyController, updates the label and stores it in
 * PlayerPrefs. Init runs in Start, using built-in defaults on the first run and the stored values
 * after that. Toggles switch the enemy on and off or set the public UseAdd and UseEnemySound flags
 * that other code can read.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsTest : SceneSingelton<SettingsTest>
{
    public Button shownButton;
    public Button hideButton;
    public Toggle grannyOffOn;
    public Toggle enableAds;
    public Toggle enableSoundEnemy;
    /// <summary>
    /// Set only by the enableAds toggle; this class never reads it.
    /// </summary>
    public bool UseAdd = true;
    /// <summary>
    /// Set only by the enableSoundEnemy toggle; this class never reads it.
    /// </summary>
    public bool UseEnemySound = true;
    public GameObject options;

    public Slider PlayerSpeed;
    public Text PlayerSpeedValue;

    public Slider PlayerInteraction;
    public Text PlayerInteractionValue;

    public Slider LookAroundTime;
    public Text LookAroundTimeValue;

    public Slider PatrollingSpeed;
    public Text PatrollingSpeedValue;

    public Slider SpeedToLastPosition;
    public Text SpeedToLastPositionValue;

    public Slider MoveToPlayerSpeed;
    public Text MoveToPlayerSpeedValue;

    public Slider DetectAngle;
    public Text DetectAngleValue;

    public Slider DeadDistance;
    public Text DeadDistanceValue;

    public Slider DistanceDetectWhenPlayerBack;
    public Text DistanceDetectWhenPlayerBackValue;

    public Slider DistanceDetect;
    public Text DistanceDetectValue;

    public Slider DistanceDetectNoize;
    public Text DistanceDetectNoizeValue;

    public Slider DetectDelay;
    public Text DetectDelayValue;

    private void Awake()
    {
        // The singleton is set up before anything else, so other objects can reach this instance.
        InitSingelton();
        grannyOffOn.onValueChanged.AddListener(OffOnGranny);
        shownButton.onClick.AddListener(Shown);
        hideButton.onClick.AddListener(Hide);

        // Each Change method also assigns its slider's value, which can raise onValueChanged
        // again; Unity's Slider fires only when the value really changes, so the nested call gets
        // the already-rounded value and stops there.
        PlayerSpeed.onValueChanged.AddListener(ChangePlayerSpeed);
        PlayerInteraction.onValueChanged.AddListener(ChangePlayerIteractionDistance);
        LookAroundTime.onValueChanged.AddListener(ChangeLookAroundTime);
        PatrollingSpeed.onValueChanged.AddListener(ChangePatrollingSpeed);
        SpeedToLastPosition.onValueChanged.AddListener(ChangeSpeedToLastPosition);
        MoveToPlayerSpeed.onValueChanged.AddListener(ChangeMoveToPlayerSpeed);
        DetectAngle.onValueChanged.AddListener(ChangeDetectAngle);
        DeadDistance.onValueChanged.AddListener(ChangeDeadDistance);
        DistanceDetectWhenPlayerBack.onValueChanged.AddListener(ChangeDistanceDetectWhenPlayerBack);
        DistanceDetect.onValueChanged.AddListener(ChangeDistanceDetect);
        DistanceDetectNoize.onValueChanged.AddListener(ChangeDistanceDetectNoize);
        DetectDelay.onValueChanged.AddListener(ChangeDetectDelay);

        enableAds.onValueChanged.AddListener(EnableAds);
        enableSoundEnemy.onValueChanged.AddListener(EnableSoundEnemy);
    }

    /// <summary>
    /// Start runs after every Awake in the scene, so the player and enemy controllers have had
    /// their Awake before settings are pushed into them.
    /// </summary>
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Swaps which of the show and hide buttons is visible while opening the options panel.
    /// </summary>
    public void Shown()
    {
        options.SetActive(true);
        shownButton.gameObject.SetActive(false);
        hideButton.gameObject.SetActive(true);
    }

    public void Hide()
    {
        options.SetActive(false);
        shownButton.gameObject.SetActive(true);
        hideButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turning the toggle on calls Activate on the scene's EnemyController, and turning it off
    /// calls Deactivate.
    /// </summary>
    public void OffOnGranny(bool enable)
    {
        if (enable)
            SceneSingelton<EnemyController>.Instance.Activate();
        else 
            SceneSingelton<EnemyController>.Instance.Deactivate();
    }

    public void EnableAds(bool enable)
    {
        UseAdd = enable;
    }

    public void EnableSoundEnemy(bool enable)
    {
        UseEnemySound = enable;
    }

    private void Init()
    {

        // The Settings key only marks that defaults were applied once; its stored value is not
        // read.
        if (!PlayerPrefs.HasKey("Settings"))
        {
            // The marker is written before the defaults, and each Change call below then saves its
            // own value, so the next launch takes the else branch.
            PlayerPrefs.SetString("Settings", "Yes");
            ChangePlayerSpeed(3.0f);
            ChangePlayerIteractionDistance(2.1f);
            ChangeLookAroundTime(2.5f);
            ChangePatrollingSpeed(2);
            ChangeSpeedToLastPosition(3);
            ChangeMoveToPlayerSpeed(4.0f);
            ChangeDetectAngle(90f);
            ChangeDeadDistance(2.1f);
            ChangeDistanceDetectWhenPlayerBack(6.0f);
            ChangeDistanceDetect(15f);
            ChangeDistanceDetectNoize(20f);
            ChangeDetectDelay(1);
        }
        else
        {
            // Each key read here is the one the matching Change method writes;
            // PlayerPrefs.GetFloat returns 0 for a missing key.
            ChangePlayerSpeed(PlayerPrefs.GetFloat("PlayerSpeed"));
            ChangePlayerIteractionDistance(PlayerPrefs.GetFloat("PlayerIteractionDistance"));
            ChangeLookAroundTime(PlayerPrefs.GetFloat("LookAroundTime"));
            ChangePatrollingSpeed(PlayerPrefs.GetFloat("PatrollingSpeed"));
            ChangeSpeedToLastPosition(PlayerPrefs.GetFloat("SpeedToLastPosition"));
            ChangeMoveToPlayerSpeed(PlayerPrefs.GetFloat("MoveToPlayerSpeed"));
            ChangeDetectAngle(PlayerPrefs.GetFloat("DetectAngle"));
            ChangeDeadDistance(PlayerPrefs.GetFloat("DeadDistance"));
            ChangeDistanceDetectWhenPlayerBack(PlayerPrefs.GetFloat("DistanceDetectWhenPlayerBack"));
            ChangeDistanceDetect(PlayerPrefs.GetFloat("DistanceDetect"));
            ChangeDistanceDetectNoize(PlayerPrefs.GetFloat("DistanceDetectNoize"));
            ChangeDetectDelay(PlayerPrefs.GetFloat("DetectDelay"));
        }
    }

    /// <summary>
    /// The same pattern as every Change method: round the value, set the slider, apply it, show it
    /// and save it.
    /// </summary>
    public void ChangePlayerSpeed(float value)
    {
        // Cuts the value to one decimal toward zero: 3.47 gives 34.7, then 34, then 3.4; -0.25
        // gives -0.2.
        value = ((int)(value * 10)) / 10.0f;
        PlayerSpeed.value = value;
        // Player speed goes to the PlayerController, like the interaction distance below; all
        // other sliders go to the EnemyController.
        SceneSingelton<PlayerController>.Instance.ChangeSpeed(value);
        PlayerSpeedValue.text = value.ToString();
        PlayerPrefs.SetFloat("PlayerSpeed", value);
    }

    public void ChangePlayerIteractionDistance(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        PlayerInteraction.value = value;
        // Applies the interaction distance to the player.
        SceneSingelton<PlayerController>.Instance.ChangeInteractionDistance(value);
        PlayerInteractionValue.text = value.ToString();
        PlayerPrefs.SetFloat("PlayerIteractionDistance", value);
    }

    public void ChangeDistanceDetect(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        DistanceDetect.value = value;
        // Detection distance for sight goes to the enemy; the noise distance is a separate
        // setting.
        SceneSingelton<EnemyController>.Instance.ChangeDistanceDetect(value);
        DistanceDetectValue.text = value.ToString();
        PlayerPrefs.SetFloat("DistanceDetect", value);
    }

    public void ChangeDistanceDetectNoize(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        DistanceDetectNoize.value = value;
        // Hearing range of the enemy, stored under the DistanceDetectNoize key.
        SceneSingelton<EnemyController>.Instance.ChangeDistanceDetectNoize(value);
        DistanceDetectNoizeValue.text = value.ToString();
        PlayerPrefs.SetFloat("DistanceDetectNoize", value);
    }

    public void ChangeLookAroundTime(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        LookAroundTime.value = value;
        // Applies the enemy's look-around time.
        SceneSingelton<EnemyController>.Instance.ChangeLookAroundTime(value);
        LookAroundTimeValue.text = value.ToString();
        PlayerPrefs.SetFloat("LookAroundTime", value);
    }

    public void ChangePatrollingSpeed(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        PatrollingSpeed.value = value;
        // Applies the enemy's patrolling speed.
        SceneSingelton<EnemyController>.Instance.ChangePatrollingSpeed(value);
        PatrollingSpeedValue.text = value.ToString();
        PlayerPrefs.SetFloat("PatrollingSpeed", value);
    }

    public void ChangeSpeedToLastPosition(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        SpeedToLastPosition.value = value;
        // Applies the enemy's speed when heading to the last known position.
        SceneSingelton<EnemyController>.Instance.ChangeSpeedToLastPosition(value);
        SpeedToLastPositionValue.text = value.ToString();
        PlayerPrefs.SetFloat("SpeedToLastPosition", value);
    }

    public void ChangeMoveToPlayerSpeed(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        MoveToPlayerSpeed.value = value;
        // Applies the enemy's chase speed.
        SceneSingelton<EnemyController>.Instance.ChangeMoveToPlayerSpeed(value);
        MoveToPlayerSpeedValue.text = value.ToString();
        PlayerPrefs.SetFloat("MoveToPlayerSpeed", value);
    }

    public void ChangeDetectAngle(float value)
    {
        // The angle is rounded to whole degrees instead of cut to tenths: 90.6 becomes 91.
        value = Mathf.Round(value);
        DetectAngle.value = value;
        SceneSingelton<EnemyController>.Instance.ChangeDetectAngle(value);
        DetectAngleValue.text = value.ToString();
        PlayerPrefs.SetFloat("DetectAngle", value);
    }
    public void ChangeDeadDistance(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        DeadDistance.value = value;
        // Applies the enemy's dead distance.
        SceneSingelton<EnemyController>.Instance.ChangeDeadDistance(value);
        DeadDistanceValue.text = value.ToString();
        PlayerPrefs.SetFloat("DeadDistance", value);
    }
    public void ChangeDistanceDetectWhenPlayerBack(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        DistanceDetectWhenPlayerBack.value = value;
        // Detection distance used when the player is behind the enemy.
        SceneSingelton<EnemyController>.Instance.ChangeDistanceDetectWhenPlayerBack(value);
        DistanceDetectWhenPlayerBackValue.text = value.ToString();
        PlayerPrefs.SetFloat("DistanceDetectWhenPlayerBack", value);
    }
    public void ChangeDetectDelay(float value)
    {
        value = ((int)(value * 10)) / 10.0f;
        DetectDelay.value = value;
        // This value goes to ChangeDetectTime but is stored under the DetectDelay key.
        SceneSingelton<EnemyController>.Instance.ChangeDetectTime(value);
        DetectDelayValue.text = value.ToString();
        PlayerPrefs.SetFloat("DetectDelay", value);
    }
}
