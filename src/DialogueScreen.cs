using UnityEngine;
using System.Collections;
/// <summary>
/// An extension of dialogue character
/// </summary>
public class DialogueScreen : MonoBehaviour
{
	[HideInInspector]
	/// <summary>
	/// SpriteRenderer component of this object
	/// </summary>
	public SpriteRenderer screenSprite;
	/// <summary>
	/// Hides characters
	/// </summary>
	public bool hideCharacters;
	[HideInInspector]
	/// <summary>
	/// If true, a dissolve effect is in progress
	/// </summary>
	public bool dissolveInProgress = false;
	/// <summary>
	/// If true, the effect currenty playing in this item must be skipped. 
	/// </summary>
	bool skipFired = false;
	/// <summary>
	/// Animator component of this object
	/// </summary>
	Animator animator;
	void Awake()
	{
		screenSprite = GetComponent<SpriteRenderer>();
		// The Animator is optional; without one, AnimateScreen does nothing.
		if(GetComponent<Animator>() != null)
		{
			animator = GetComponent<Animator>();
		}
	}
	
	protected virtual void OnEnable()
	{
		
	}
	/// <summary>
	/// This method is called when the user presses the "Continue" button (If Allow User Input is set true)
	/// </summary>
	public void SkipDissolve()
	{
		// A skip is only recorded while a dissolve runs, so a press between effects cannot cut
		// short the next one.
		if(dissolveInProgress)
		{
			skipFired = true;
		}
	}
	
	public void AnimateScreen(string animatorParameter)
	{
		if(animator != null)
		{
			animator.SetBool(animatorParameter, true);
		}
	}
	
	/// <summary>
	/// Immediately show the screen, on top of other screens
	/// </summary>
	public void ShowScreen()
	{
		ShowScreen(null);
	}
	
	/// <summary>
	/// Immediately show the screen, on top of other screens
	/// </summary>
	public void ShowScreen(GameObject prevScreen)
	{
		if (hideCharacters)
		{
			DialogueManager.instance.HideAllCharacters();
		}
		if(prevScreen != null)
		{
			Destroy(prevScreen);
		}
	}
	/// <summary>
	/// Shows screen using dissolve animation
	/// </summary>
	/// <returns>The dissolve screen.</returns>
	public IEnumerator ShowScreen(GameObject prevScreen,float dissolveTime)
	{
		if(dissolveTime == 0)
		{
			ShowScreen(prevScreen);
		}
		// Set before the coroutine starts, so a skip arriving in its first frame is still
		// honoured.
		dissolveInProgress = true;
		yield return StartCoroutine(ShowDissolveScreen(prevScreen, dissolveTime));
	}
	/// <summary>
	/// Hides screen using dissolve animation
	/// </summary>
	public void HideScreen(float dissolveTime)
	{
		if(dissolveTime == 0)
		{
			return;
		}
		dissolveInProgress = true;
		StartCoroutine(HideDissolveScreen(dissolveTime));
	}
	/// <summary>
	/// Dissolve a screen.
	/// </summary>
	/// <param name="dissolveTime">Dissolve time.</param>
	IEnumerator ShowDissolveScreen(GameObject prevScreen, float dissolveTime)
	{
		//it's a preffered show type, and a dialogue box is already shown we need to hide it
		if(DialogueManager.instance.dialogueBox.gameObject.activeInHierarchy)
		{
			DialogueManager.instance.HideDialogueBox();
		}
		
		// Starts fully transparent whatever alpha the sprite had before.
		Color displayColor = screenSprite.color;
		displayColor.a = 0.0f;
		screenSprite.color = displayColor;
		//this is done for making sure dissolve occurs over all the other currently active images
		gameObject.transform.SetAsLastSibling();
		//effect loop
		while (screenSprite.color.a < 1 && !skipFired)
		{
			displayColor = screenSprite.color;
			// Alpha rises by deltaTime / dissolveTime per frame: with dissolveTime 2 at 60 fps
			// that is about 0.0083 a frame, so roughly 120 frames.
			displayColor.a += Time.deltaTime / dissolveTime;
			screenSprite.color = displayColor;
			yield return null;
		}
		
		//reset skip variable for other effects
		skipFired = false;
		
		//finalize the effect
		displayColor.a = 1.0f;
		// Forced to exactly 1, since the loop may overshoot or stop early on a skip.
		screenSprite.color = displayColor;
		dissolveInProgress = false;
		
		//wait a frame
		yield return null;
		
		// Runs only once this screen is fully opaque and a frame has passed, so the changes below
		// happen underneath it.
		ScreenManager.instance.HideCurrent();
		if(hideCharacters)
		{
			DialogueManager.instance.HideAllCharacters();
		}
		if(prevScreen != null)
		{
			// The previous screen stays until the fade is over, so it remains visible behind the
			// fading one.
			Destroy(prevScreen);
		}
	}
	/// <summary>
	/// Hide a screen.
	/// </summary>
	/// <param name="dissolveTime">Dissolve time.</param>
	IEnumerator HideDissolveScreen(float dissolveTime)
	{
		DialogueManager.instance.HideDialogueBox();
		Color displayColor = screenSprite.color;
		displayColor.a = 1.0f;
		screenSprite.color = displayColor;
		
		//transition loop
		while (screenSprite.color.a > 0 && !skipFired)
		{
			displayColor = screenSprite.color;
			// Same rate as the fade-in, in reverse: alpha goes from 1 to 0 in about dissolveTime
			// seconds.
			displayColor.a -= Time.deltaTime / dissolveTime;
			screenSprite.color = displayColor;
			yield return null;
		}
		
		//reset skip variable for other effects
		skipFired = false;
		
		//finalize the effect
		displayColor.a = 0.0f;
		screenSprite.color = displayColor;
		dissolveInProgress = false;
		
		//wait a frame
		yield return null;
		if(gameObject != null)
		{
			
			// HideScreen returns nothing to wait on, so completion shows only as
			// dissolveInProgress turning false and the object going away.
			Destroy(gameObject);
		}
	}
}
