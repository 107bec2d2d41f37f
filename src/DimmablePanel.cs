using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// An overlay panel type that darkens the screen, takes an action
/// and undims the screen automatically. This panel is visual-effect agnostic.
/// </summary>
public class DimmablePanel : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// Shared by all panels: any panel that finishes its undim clears it, even if another is still
	/// shown.
	/// </summary>
	static public bool isActive = false;
	/// <summary>
	/// Time to wait before undimming automatically.
	/// </summary>
	[Range(0,10)]
	public float waitTime;
	/// <summary>
	/// Allow user to skip the dimming part of the transition.
	/// </summary>
	public bool allowSkipTransition;
	/// <summary>
	/// Execute the action attached to this panel when dimming is completed.
	/// </summary>
	public bool autoExecuteAction;
	/// <summary>
	/// Automatically hide the panel once dimming part is completed.
	/// </summary>
	public bool autoHide;
	/// <summary>
	/// Apply fade effect
	/// </summary>
	public bool effectFade;
	/// <summary>
	/// Time to dim the panel.
	/// </summary>
	[Range(0,10)]
	public float dimTime = 1;
	/// <summary>
	/// Time to undim the panel.
	/// </summary>
	[Range(0,10)]
	public float undimTime = 1;
	/// <summary>
	/// Target dimming amount for the panel.
	/// </summary>
	[Range(0,1)]
	public float targetDimAmount = 0.2f;
	
	/// <summary>
	/// Configure Image type component for this panel.
	/// </summary>
	public Image panelImage;
	/// <summary>
	/// If true, a skip event has fired, in which case the current transition should stop working.
	/// </summary>
	public bool skipFired;
	/// <summary>
	/// If true, the dimming transition is in progress.
	/// </summary>
	public bool dimInProgress;

	protected delegate void ClickAction();
	protected delegate void AutoAction();
	/// <summary>
	/// Static events are shared by every panel instance, so a subscriber receives clicks and auto
	/// actions from any panel.
	/// </summary>
	protected static event ClickAction DoAction;
	protected static event AutoAction DoAutoAction;
	
	protected void Awake()
	{
		panelImage = GetComponent<Image>();
	}
	protected virtual void OnEnable()
	{
		isActive = true;
		// Cleared so a skip left over from a previous showing does not end this dim at once.
		skipFired = false;
		GameManager.instance.overlayPanelActive = true;
		panelImage.color = Color.black;
		StartCoroutine(DimPanel());
	}
	public virtual void StartDimming(float dimTime)
	{
		isActive = true;
		this.dimTime = dimTime;
		panelImage.color = Color.black;
		StartCoroutine(DimPanel());
	}
	public void HidePanel()
	{
		HidePanel(false);
	}
	public void HidePanel(bool immediate)
	{
		skipFired = true;
		if(immediate)
		{
			StartCoroutine(UndimPanel(0));
		}
		else
		{
			StartCoroutine(UndimPanel(undimTime));
		}
	}
	protected virtual void OnDisable()
	{
		//canvas active control when this panel is activated
		if(GameManager.instance != null)
		{
			GameManager.instance.overlayPanelActive = false;
		}
	}
	// Update is called once per frame
	protected virtual void Update()
	{
		
	}
	public static void ButtonPressed()
	{
		// Only active, enabled panels are advanced, each as if it had been clicked.
		DimmablePanel[] panels = FindObjectsOfType(typeof(DimmablePanel)) as DimmablePanel[];
		foreach (DimmablePanel panel in panels)
		{
			if (panel.isActiveAndEnabled)
			{
				panel.UpdateState();
			}
		}
	}
	public void OnPointerClick(PointerEventData data)
	{
		switch(data.button)
		{
		case PointerEventData.InputButton.Left:
			UpdateState();
			break;
		case PointerEventData.InputButton.Right:
			break;
		}
	}
	void UpdateState()
	{
		GameManager.instance.overlayPanelActive = true;
		// A click during a transition can only skip it; the action fires only once dimming is over
		// and when it is not auto-executed.
		if(dimInProgress)
		{
			if(allowSkipTransition)
			{
				skipFired = true;
			}
		}
		else
		{
			if(!autoExecuteAction)
			{
				if(DoAction != null)
				{
					DoAction();
				}
			}
		}
	}
	protected virtual IEnumerator DimPanel()
	{
		dimInProgress = true;
		Color displayColor = panelImage.color;
		displayColor.a = 0;
		panelImage.color = displayColor;
		// Alpha rises at 1/dimTime per second, so dimTime is the time to full black: with dimTime
		// 1 and targetDimAmount 0.2 the dim takes about 0.2 s.
		while (panelImage.color.a < targetDimAmount && !skipFired)
		{
			displayColor = panelImage.color;
			displayColor.a += Time.deltaTime / dimTime;
			panelImage.color = displayColor;
			yield return null;
		}
		//reset skip variable for other effects
		skipFired = false;
		displayColor.a = targetDimAmount;
		if(autoExecuteAction)
		{
			StartCoroutine(OnDimmed());
		}
		else if(autoHide)
		{
			StartCoroutine(OnDimmed());
		}
		if(effectFade)
		{
			StartCoroutine(OnDimmed());
		}
		else
		{
			// With effectFade, dimInProgress stays true until UndimPanel ends, so clicks during
			// the wait only skip.
			dimInProgress = false;
		}
		yield return null;
	}
	protected virtual IEnumerator OnDimmed()
	{
		float remainingTime = waitTime;
		if(autoExecuteAction)
		{
			// With autoExecuteAction set, DoAction must have a subscriber by this point.
			DoAction();
			yield return null;
		}
		// Waits waitTime seconds; a skip cuts the wait short.
		while (remainingTime > 0 && !skipFired)
		{
			remainingTime -= Time.deltaTime;
			yield return null;
		}
		if(autoHide)
		{
			// With autoHide set, DoAutoAction must have a subscriber.
			DoAutoAction();
		}
		yield return null;
		StartCoroutine(UndimPanel(undimTime));
	}
	protected virtual IEnumerator UndimPanel(float undimTime)
	{
		dimInProgress = true;
		Color displayColor = panelImage.color;
		// A zero undimTime skips the loop, avoiding a division by zero, and clears the panel at
		// once.
		while (panelImage.color.a > 0 && !skipFired && undimTime != 0)
		{
			displayColor = panelImage.color;
			displayColor.a -= Time.deltaTime / undimTime;
			panelImage.color = displayColor;
			yield return null;
		}
		skipFired = false;
		panelImage.color = Color.clear;
		// Deactivating runs OnDisable, which clears GameManager.overlayPanelActive.
		gameObject.SetActive(false);
		dimInProgress = false;
		// Reset so the next showing fades only if effectFade is set again.
		effectFade = false;
		DialogueManager.instance.waitForUserInput = false;
		isActive = false;
		yield return null;
	}
}
