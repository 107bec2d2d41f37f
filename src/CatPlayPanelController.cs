/*
 * Dimmable panel shown after playing with the cat. A click skips it, and when it closes on its own
 * its text fades in step with the panel's alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;

public class CatPlayPanelController : DimmablePanel
{
    public Text catPlayText;

    Color startTextColor;

    protected override void OnEnable()
    {
        // Handlers are attached before base.OnEnable so they are in place when the base panel
        // starts; OnDisable detaches them so repeated enables do not stack them.
        DoAction += HideCatPanel;
        DoAutoAction += AutoHideCatPanel;

        // Remembered so OnDisable can restore the text's colour after a fade.
        startTextColor = catPlayText.color;
        base.OnEnable();
    }

    public void SetPanelTransparency(float amount)
    {
        Color tempColor = panelImage.color;
        tempColor.a = amount;
        panelImage.color = tempColor;
    }

    void HideCatPanel()
    {
        skipFired = true;
    }

    void AutoHideCatPanel()
    {
        StartCoroutine(FadeCatText());
    }

    IEnumerator FadeCatText()
    {
        Color catPlayTextColor = catPlayText.color;

        // Each frame the text copies the panel's alpha until the panel reaches 0.
        while (panelImage.color.a > 0)
        {
            catPlayTextColor = catPlayText.color;
            catPlayTextColor.a = panelImage.color.a;
            catPlayText.color = catPlayTextColor;

            yield return null;
        }

        yield return null;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (this != null)
        {
            DoAction -= HideCatPanel;
            DoAutoAction -= AutoHideCatPanel;
        }

        if (catPlayText != null)
        {
            catPlayText.color = startTextColor;
        }
    }
}
