/*
 * Counts the battle timer stored in GameData down in fixed steps and shows it as a number and a
 * gauge. Update subtracts the elapsed time, and GameData's OnTimerChange event calls UpdateTimer
 * to redraw. OnEnable subscribes to that event, draws the current value and starts counting;
 * OnDisable clears the flags and unsubscribes. When the timer reaches zero, GameControl is told
 * only once per enable.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class BattleTimer : MonoBehaviour
{
    public Text timeText;
    public Transform timeGauge;
    public ObscuredFloat updateInterval;

    private float nextUpdateTime;
    private bool isStarted = false;
    private bool isTimeOvered = false;

    private GameData gd;

    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        isStarted = false;
        isTimeOvered = false;

        gd = DataClass.Instance.gameData;
        gd.OnTimerChange.OnAction += UpdateTimer;

        if (GameControl.Instance.fsm.ActiveStateName != "interview" && GameControl.Instance.WhichBattleType() == 0)
        {
            gameObject.SetActive(false);
        }

        UpdateTimer(gd.Timer);
        StartTimer();
    }

    public void StartTimer()
    {
        isStarted = true;
        nextUpdateTime = Time.time + updateInterval;
    }

    public void StopTimer()
    {
        isStarted = false;
    }

    void UpdateTimer(float timer)
    {
        timeText.text = Mathf.CeilToInt(timer).ToString();
        // The gauge is full at 20 seconds, so a timer of 10 scales it to 0.5 on X.
        timeGauge.localScale = new Vector3(timer / 20f, 1f, 1f);
    }

    void OnDisable()
    {
        isStarted = false;
        isTimeOvered = false;

        if (DataClass.Instance == null)
        {
            return;
        }

        gd = DataClass.Instance.gameData;
        gd.OnTimerChange.OnAction -= UpdateTimer;
    }

    void Update()
    {
        if (!isStarted)
            return;

        if (Time.time > nextUpdateTime)
        {
            // Subtracts the interval plus any overshoot past the scheduled tick, so a late frame
            // loses no time: with an interval of 1, a tick scheduled at 5.0 and a frame at 5.3,
            // the timer drops by 1.3.
            gd.Timer -= updateInterval + Time.time - nextUpdateTime;
            nextUpdateTime = Time.time + updateInterval;

            // The isTimeOvered flag lets PlayerTimeOverBattle fire at most once until OnEnable or
            // OnDisable resets it.
            if (!isTimeOvered && gd.Timer == 0)
            {
                GameControl.Instance.PlayerTimeOverBattle();
                isTimeOvered = true;
            }
        }
    }
}
