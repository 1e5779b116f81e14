/*
 * Five-second countdown on a rewarded-ad popup that ticks a CounterSingle once per second and
 * closes the popup through the UI controller when it reaches zero.
 */
using UnityEngine;

public class RewardedPopup : MonoBehaviour {
    public CounterSingle rewardedCounter;

    public void StartRewardedCounter()
    {
        // Cancels any earlier repeat, so two countdowns never run at once.
        StopInvoke();
        rewardedCounter.currentValue = 5;
        rewardedCounter.UpdateDisplay();
        InvokeRepeating("UpdateRewardedPopupCounter", 1f, 1f);
    }

    private void UpdateRewardedPopupCounter()
    {
        // Trace: the start shows 4, the ticks at 1 to 4 seconds show 3, 2, 1 and 0, and the tick
        // at 5 seconds sees 0 and closes.
        if(rewardedCounter.currentValue == 0)
        {
            Controller.Instance.UIController.OnRewardedClosePopup();
            StopInvoke();
        }
        rewardedCounter.UpdateDisplay();
    }

    public void StopInvoke()
    {
        CancelInvoke("UpdateRewardedPopupCounter");
    }
}
