using UnityEngine;

// Dark panel of the night: the new day starts while it is dark
public class SleepPanelController : DimmablePanel
{
    public AudioClip eatAppleClip;
    public AudioClip hungryClip;

    bool newDayStarted;

    protected override void OnEnable()
    {
        DoAutoAction += StartNewDay;
        base.OnEnable();
    }

    public void SetPanelTransparency(float amount)
    {
        Color tempColor = panelImage.color;
        tempColor.a = amount;
        panelImage.color = tempColor;
    }

    void StartNewDay()
    {
        newDayStarted = true;
        GameManager.instance.StartNewDay(eatAppleClip, hungryClip);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (this != null)
        {
            DoAutoAction -= StartNewDay;
        }

        // Faded out: the morning's events
        if (newDayStarted)
        {
            newDayStarted = false;
            GameManager.instance.AfterSleepAction();
        }
    }
}
