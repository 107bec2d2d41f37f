/*
 * Shows the localized help text as five pages that wrap around in both directions, with the last
 * page headed as the development team page. OnEnable reloads the text for the current language
 * from Resources, splits it on the word PAGE and shows the first piece. ShowNextPage and
 * ShowPrevPage then step through pieces 0 to 4.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class HelpTextController : MonoBehaviour
{
    public Text headerText;
    public Text helpText;

    public Text pageText;

    [SerializeField]
    private string musicURL;

    private TextAsset helpTextPages;
    private int currentPage;

    private string[] helpTextArray;

    void LoadHelpText()
    {
        const string TOKEN = "PAGE";
        helpTextPages = Resources.Load<TextAsset>(string.Format("Texts/help_{0}", LanguageManager.Instance.LoadedLanguage));
        // Empty pieces are kept, so any text before the first PAGE marker becomes piece 0. The
        // file must yield at least five pieces, because pages up to index 4 are read.
        helpTextArray = helpTextPages.text.Split(new string[] { TOKEN }, StringSplitOptions.None);
    }

    void OnEnable()
    {
        LoadHelpText();
        ResetCurrentPage();
    }

    public void ShowNextPage()
    {
        // Wraps around: Next from page 4 returns to 0, and Prev from 0 goes to 4.
        if (currentPage < 4)
        {
            currentPage += 1;
        }
        else
        {
            currentPage = 0;
        }
        UpdateTextFields();
    }

    public void ShowPrevPage()
    {
        if (currentPage > 0)
        {
            currentPage -= 1;
        }
        else
        {
            currentPage = 4;
        }
        UpdateTextFields();
    }

    public void ResetCurrentPage()
    {
        // Does nothing until the text has been loaded.
        if (helpTextArray == null)
        {
            return;
        }
        currentPage = 0;
        UpdateTextFields();
    }

    /// <summary>
    /// Opens the URL set in the inspector, or logs a warning when none is set.
    /// </summary>
    public void OpenMusicURL()
    {
        if (!string.IsNullOrEmpty(musicURL))
        {
            Application.OpenURL(musicURL);
        }
        else
        {
            Debug.LogWarning("Music URL is not defined in gameObject: " + gameObject.name);
        }
    }

    private void UpdateTextFields()
    {
        if (currentPage != 4)
        {
            headerText.text = LanguageManager.Instance.GetTextValue("Herbalist.Help.HowToPlay");
        }
        else
        {
            headerText.text = LanguageManager.Instance.GetTextValue("Herbalist.Help.DevTeam");
        }
        // Shows 1-based numbers, so index 4 appears as page 5 of 5.
        pageText.text = string.Format(LanguageManager.Instance.GetTextValue("Herbalist.Help.Page"), currentPage + 1, 5);
        helpText.text = helpTextArray[currentPage].Trim();
    }
}
