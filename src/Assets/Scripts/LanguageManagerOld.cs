/*
 * Static text helpers. GetCoinsCounter formats a number followed by a localized coin noun, picking
 * the Russian plural form when the loaded language contains "ru". GetPseudolatin builds two random
 * capitalized pseudo-Latin words from letter pools.
 */
using UnityEngine;
using System;
using SmartLocalization;

public static class LanguageManagerOld {
	public static string GetCoinsCounter(int number) {
		LanguageManager lm = LanguageManager.Instance;
		if (lm.LoadedLanguage.Contains("ru")) {
			string wordForm = lm.GetTextValue("Herbalist.Lang.Coins");
			// For 0 to 9, 1 takes Coin, 2 to 4 take Coins2, and 0 and 5 to 9 keep Coins. Above
			// that, 11 to 14 modulo 100 keep Coins, otherwise the last digit decides: 21 gives
			// Coin, 23 gives Coins2, 112 gives Coins. Negative numbers have negative remainders
			// and keep Coins.
			if (number >= 0 && number <= 9) {
				if (number == 1) {
					wordForm = lm.GetTextValue("Herbalist.Lang.Coin");
				} else if (number >= 2 && number <= 4) {
					wordForm = lm.GetTextValue("Herbalist.Lang.Coins2");
				}
			} else {
				if (number % 100 < 11 || number % 100 > 14) {
					if (number % 10 == 1) {
						wordForm = lm.GetTextValue("Herbalist.Lang.Coin");
					}
					if (number % 10 >= 2 && number % 10 <= 4) {
						wordForm = lm.GetTextValue("Herbalist.Lang.Coins2");
					}
				}
			}
			return string.Format("{0:d} {1}", number, wordForm);
		} else {
			string wordDefaultForm;
			if (number == 1) {
				wordDefaultForm = lm.GetTextValue("Herbalist.Lang.Coin");
			} else {
				wordDefaultForm = lm.GetTextValue("Herbalist.Lang.Coins");
			}
			return string.Format("{0:d} {1}", number, wordDefaultForm);
		}
	}

	public static string GetPseudolatin() {
		// The first word ends in "um", the second in "us".
		return GetPseudolatinWord("um") + " " + GetPseudolatinWord("us");
	}

	private static string GetPseudolatinWord(string wordEnd) {
		// The "1" in the consonant pool is swapped for "qu" after the word is built; r and t
		// appear twice, so they are drawn more often.
		string cons = "bcdfghjlmnrtprstv1";
		string start = "cmnprst";
		string vowels = "aiueo";

		string word = string.Empty;
		// Range(0, 3) yields 0, 1 or 2, so a leading vowel is added one time in three and two
		// syllables are chosen two times in three.
		if (UnityEngine.Random.Range(0, 3) == 0) {
			word += vowels[UnityEngine.Random.Range(0, vowels.Length)];
		}

		// Create between 1 and 2 syllables + the middle consonant
		int syllables = 1;
		if (UnityEngine.Random.Range(0, 3) > 0) {
			syllables = 2;
		}

		for (int i = 0; i < syllables; i++) {
			word += cons[UnityEngine.Random.Range(0, cons.Length)];
			word += vowels[UnityEngine.Random.Range(0, vowels.Length)];

			// Maybe add one more consonant
			if (UnityEngine.Random.Range(0, 4) == 0) {
				word += start[UnityEngine.Random.Range(0, start.Length)];
			}
		}

		// Add the middle consonant and word ending
		word += cons[UnityEngine.Random.Range(0, cons.Length)];
		// Example: no leading vowel, one syllable "ba", no extra consonant, middle "r", then "um"
		// gives "barum", capitalized to "Barum".
		word += wordEnd;

		// Make 'qu' instead of '1'
		word = word.Replace("1", "qu");

		// Capitalize
		word = UppercaseFirst(word);

		return word;
	}

	private static string UppercaseFirst(string s) {
		if (string.IsNullOrEmpty(s)) {
			return string.Empty;
		}
		char[] a = s.ToCharArray();
		// Only the first character is changed, using the current culture's casing rules.
		a[0] = char.ToUpper(a[0], System.Globalization.CultureInfo.CurrentCulture);
		return new string(a);
	}
}
