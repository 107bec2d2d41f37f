/*
 * Shows the debug menu item only when Settings.debug is set.
 */
using UnityEngine;

public class DebugManager : MonoBehaviour
{
    public GameObject debugMenuItem;

    void Start()
    {
        if (!Settings.debug) { return; }

        debugMenuItem.SetActive(true);
    }
}
