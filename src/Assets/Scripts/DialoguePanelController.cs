/*
 * Drives the dialogue fader overlay. Each public call stores its timings and tint in the inherited
 * DimmablePanel fields, then starts a dim or undim coroutine. Enabling the panel marks a dim as in
 * progress, which DialogueManager's script loop waits on when its dpc field refers to this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialoguePanelController : DimmablePanel
{
    protected override void OnEnable()
    {
        skipFired = false;
        dimInProgress = true;
        GameManager.instance.overlayPanelActive = true;
    }

    public void FadeScreen(float dimTime, float waitTime, float undimTime, Color color)
    {
        // Затемнить и осветить экран
        this.dimTime = dimTime;
        this.waitTime = waitTime;
        this.undimTime = undimTime;
        panelImage.color = color;

        effectFade = true;
        StartCoroutine(DimPanel());
    }

    public void FadeToColor(float dimTime, Color color)
    {
        // Затемнить экран
        this.dimTime = dimTime;
        panelImage.color = color;

        // Only FadeToColor clears effectFade; FadeScreen and UnfadeScreen set it.
        effectFade = false;
        StartCoroutine(DimPanel());
    }

    public void UnfadeScreen(float undimTime, Color color)
    {
        // Осветить экран
        this.undimTime = undimTime;
        panelImage.color = color;

        effectFade = true;
        StartCoroutine(UndimPanel(undimTime));
    }
}
