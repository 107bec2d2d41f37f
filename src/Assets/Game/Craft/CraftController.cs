/*
 * Decides whether two craft id strings combine into an inventory item. CanCombine runs an ordered
 * chain of rejection rules and special pairings that return -1 or fixed codes. If none applies, it
 * joins the two ids and sorts their characters with SortString, so the key does not depend on
 * character order. It then searches Inventory.Instance.itemData.items for an item whose craftId
 * equals that key and returns its index. CheckUnique serves one special case, and CraftRecipe is a
 * serializable record of ingredient and result ids ordered by sortId.
 */
using System;
using UnityEngine;

public class CraftController : MonoBehaviour
{
    /// <summary>
    /// Returns the index of the matching item, -1 when the pair is rejected or nothing matches, or
    /// one of the fixed codes 996 to 1001; the checks run top to bottom and the first that applies
    /// decides.
    /// </summary>
    public static int CanCombine(string craftId1, string craftId2)
    {
        // A null or empty id on either side rejects the pair before any string method is called on
        // it.
        if (craftId1 == null || craftId2 == null) { return -1; }
        if (craftId1.Length == 0 || craftId2.Length == 0) { return -1; }

        // Any id longer than one character that contains "-" rejects the pair whatever the other
        // id is; a lone "-" passes on.
        if (craftId1.Contains("-") && craftId1.Length > 1 || 
            craftId2.Contains("-") && craftId2.Length > 1)
        {
            return -1;
        }

        // An underscored id longer than one character paired with a single-character id other than
        // "F" is rejected, e.g. "A_" with "B" gives -1, while "A_" with "F" continues.
        if (craftId1.Contains("_") && craftId1.Length > 1 && craftId2.Length == 1 && craftId2 != "F" ||
            craftId2.Contains("_") && craftId2.Length > 1 && craftId1.Length == 1 && craftId1 != "F")
        {
            return -1;
        }

        // An underscored id exactly five characters long rejects the pair on either side.
        if (craftId1.Contains("_") && craftId1.Length == 5 ||
            craftId2.Contains("_") && craftId2.Length == 5)
        {
            return -1;
        }

        if (craftId1 == "K" && craftId2 == "PK" ||
            craftId1 == "PK" && craftId2 == "K")
        {
            return -1;
        }

        // An id of "5", "6", "7" or "8" gives 997 only when the other id is a lone "_"; otherwise
        // the chain continues.
        if (craftId1 == "5" || craftId2 == "5" || craftId1 == "6" || craftId2 == "6" ||
           craftId1 == "7" || craftId2 == "7" || craftId1 == "8" || craftId2 == "8")
        {
            if (craftId1 == "_" || craftId2 == "_")
            {
                return 997;
            }
        }

        if (craftId1 == "S" && craftId2 == "X" ||
            craftId1 == "X" && craftId2 == "S")
        {
            return 998;
        }

        if (craftId1 == "S" && craftId2 == "Z" ||
            craftId1 == "Z" && craftId2 == "S")
        {
            return 999;
        }

        // This block and the next make "Z" with "E", "EM", "EFM" or "FM" return 1000 in either
        // order.
        if (craftId1 == "E" || craftId1 == "EM" ||
            craftId1 == "EFM" || craftId1 == "FM")
        {
            if (craftId2 == "Z")
            {
                return 1000;
            }
        }

        if (craftId2 == "E" || craftId2 == "EM" ||
            craftId2 == "EFM" ||craftId2 == "FM")
        {
            if (craftId1 == "Z")
            {
                return 1000;
            }
        }

        if (craftId1 == "P" && craftId2 == "K" ||
            craftId1 == "K" && craftId2 == "P")
        {
            return 1001;
        }        

        // When both ids are underscored and longer than one character, all underscores are removed
        // from craftId2 only, e.g. "A_" and "B_" join to "A_B", which sorts to "AB_".
        bool useModWisp = false;

        if (craftId1.Contains("_") && craftId1.Length > 1 &&
            craftId2.Contains("_") && craftId2.Length > 1)
        {            
            craftId2 = craftId2.Replace("_", string.Empty);
            useModWisp = true;
        }

        string itemCraftId = string.Empty;
        string searchCraftId = craftId1 + craftId2;
        // Sorting makes "K"+"P" and "P"+"K" both "KP", so only craftIds stored in sorted order can
        // match below.
        searchCraftId = SortString(searchCraftId);

        // Example: "B_" with "B_" strips to "B_B", sorts to "BB_", has a repeated character, no
        // "A" and length 3, so it returns 996 before any search.
        if (searchCraftId.Contains("_") && !CheckUnique(searchCraftId) &&
            useModWisp && !searchCraftId.Contains("A") && searchCraftId.Length < 5)
        {
            return 996;
        }

        // The first item whose craftId equals the key wins; items with an empty craftId are
        // skipped.
        for (int i = 0; i < Inventory.Instance.itemData.items.Count; i++)
        {
            itemCraftId = Inventory.Instance.itemData.items[i].craftId;

            if (itemCraftId.Length == 0)
            {
                continue;
            }

            if (itemCraftId == searchCraftId)
            {
                return i;
            }
        }
                
        return -1;
    }

    /// <summary>
    /// True when no character repeats; compares every pair, so empty and one-character strings
    /// count as unique.
    /// </summary>
    private static bool CheckUnique(string text)
    {
        for (int i = 0; i < text.Length - 1; i++)
        {
            for (int j = i + 1; j < text.Length; j++)
            {
                if (text[j] == text[i])
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Orders characters by char code, so digits come before capitals and "_" after them; null logs
    /// an error and, like empty input, yields an empty string.
    /// </summary>
    public static string SortString(string str)
    {
        if (str == null)
        {
            Debug.LogError("Can not sort recipe string. String is null.");
            return string.Empty;
        }

        if (str.Length == 0) { return string.Empty; }

        char[] c = str.ToCharArray();
        Array.Sort(c);

        return new string(c);
    }
}

/// <summary>
/// The ordering, as used by List.Sort, depends on sortId alone; ingredient and result ids play no
/// part in comparison.
/// </summary>
[System.Serializable]
public class CraftRecipe : IComparable<CraftRecipe>
{
    public int sortId;
    public int firstIngredientId;
    public int secondIngredientId;
    public int resultId;    
    
    public CraftRecipe(int sortId, int firstIngredientId, int secondIngredientId, int resultId)
    {        
        this.sortId = sortId;
        this.firstIngredientId = firstIngredientId;
        this.secondIngredientId = secondIngredientId;
        this.resultId = resultId;
    }

    public int CompareTo(CraftRecipe other)
    {
        return sortId.CompareTo(other.sortId);
    }
}
