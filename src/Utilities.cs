/*
 * Turns a winning hand's name and cards into display text for poker and Teen Patti, and filters
 * chat text. The two hand methods pick a branch by substring of the lowercased hand name, read
 * card values (0 for ace up to 12 for king) and format them with CardTypeFromHand. ProfanityFilter
 * holds two static checks: a fixed whitelist of chat phrases matched exactly, and a regex built by
 * InitFilter from a text resource, which must run before ContainsProfanity.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using SmartLocalization;

internal static class PlayWinTextFromHand
{
    /// <summary>
    /// Returns null when no branch matches or a branch finds no fitting cards. Branches are tried
    /// in order and the first match wins, so "two pair" must stay ahead of "pair", which it also
    /// contains.
    /// </summary>
    public static string WinnerStringFromHand(string pWinStr, MpPlayingCard[] pWinCards, LanguageManager pLangManager, short pHandType)
  {
    string lWinText = null;
    // Lowercasing makes the substring checks case-insensitive; the reassigned pWinStr is used only
    // for these checks.
    pWinStr = pWinStr.ToLower();
    if (pWinStr.Contains("straight"))
    {
      short[] lValArr = new short[pWinCards.Length];
      for (int loop = 0; loop < pWinCards.Length; loop++)
      {
        lValArr[loop] = pWinCards[loop].mVal;
      }
      Array.Sort(lValArr);
      // Ace is value 0, so a sorted straight holding both 0 and 12 is ace-high: values
      // 9,10,11,12,0 give "A-high Straight", while 0,1,2,3,4 give "5-high Straight".
      if (lValArr[0] == 0 && lValArr[lValArr.Length - 1] == 12)
        lWinText = CardTypeFromHand(lValArr[0]) + "-high Straight";
      else
        lWinText = CardTypeFromHand(lValArr[lValArr.Length - 1]) + "-high Straight";
    }
    else if (pWinStr.Contains("four of a kind"))
    {
      // Counts neighbouring cards of equal value, so the result depends on the order pWinCards
      // arrives in. Four equal cards side by side make 3 such pairs, which sets the text;
      // otherwise null is returned.
      int lCount = 0;
      for (int loop = 0; (loop < pWinCards.Length - 1); loop++)
      {
        if (pWinCards[loop].mVal == pWinCards[loop + 1].mVal)
        {
          lCount++;
          if (lCount == 3)
          {
            // Only this branch takes its hand name from pLangManager via pHandType; the other
            // branches build fixed English text.
            lWinText = pLangManager.GetTextValue(MpPokerHandRank5.ToString(pHandType)) + ", " + CardTypeFromHand(pWinCards[loop].mVal) + "'s";
            break;
          }
        }
      }
    }
    else if (pWinStr.Contains("full house"))//"Full House"
    {
      short[] lValArr = new short[pWinCards.Length];
      short[] lValList = new short[2];
      for (int loop = 0; loop < pWinCards.Length; loop++)
      {
        lValArr[loop] = pWinCards[loop].mVal;
      }
      Array.Sort(lValArr);
      // After sorting, a full house has its triple either at the start or at the end. Values
      // 3,3,3,7,7 give "Full House, 4s over 8s"; values 2,2,9,9,9 fail this test, so index 2 holds
      // the triple and index 0 the pair.
      if (lValArr[0] == lValArr[2]) //Three cards of the same value on left
      {
        lValList[0] = lValArr[0];
        lValList[1] = lValArr[3];
      }
      else
      {
        lValList[0] = lValArr[2];
        lValList[1] = lValArr[0];
      }
      lWinText = "Full House, " + CardTypeFromHand(lValList[0]) + "s over " + CardTypeFromHand(lValList[1]) + "s";
    }
    else if (pWinStr.Contains("three"))//"Three"
    {
      int lCount = 0;
      // Three equal cards form three equal pairs. For values 5,5,5 the pairs (0,1) and (0,2) count
      // 1 and 2, then (1,2) reaches 3 and names the card at index 1. The break leaves only the
      // inner loop, but the count has moved past 3, so the text is not set again.
      for (int outer = 0; outer < pWinCards.Length; outer++)
      {
        for (int inner = outer + 1; inner < pWinCards.Length; inner++)
        {
          if (pWinCards[outer].mVal == pWinCards[inner].mVal)
          {
            lCount++;
            if (lCount == 3)
            {
              lWinText = "Three of a kind of " + CardTypeFromHand(pWinCards[outer].mVal) + "s";
              break;
            }
          }
        }
      }
    }
    else if (pWinStr.Contains("two pair"))//"Two Pair"
    {
      short lCount = 0;
      short[] lValList = new short[2];
      // Each card records its value at its first later match. For values 4,4,9,9,12, index 0
      // matches index 1 and stores 4, index 2 matches index 3 and stores 9, giving "Two Pair, 5s
      // and 10s".
      for (int outer = 0; outer < pWinCards.Length; outer++)
      {
        for (int inner = outer + 1; inner < pWinCards.Length; inner++)
        {
          if (pWinCards[outer].mVal == pWinCards[inner].mVal)
          {
            lValList[lCount++] = pWinCards[outer].mVal;
            break;
          }
        }
      }
      lWinText = "Two Pair, " + CardTypeFromHand(lValList[0]) + "s and " + CardTypeFromHand(lValList[1]) + "s";
    }
    else if (pWinStr.Contains("pair"))//"Pair"
    {
      // No break here, so the last equal pair found in scan order sets the text; with no pair the
      // result stays null.
      for (int outer = 0; outer < pWinCards.Length; outer++)
      {
        for (int inner = outer + 1; inner < pWinCards.Length; inner++)
        {
          if (pWinCards[outer].mVal == pWinCards[inner].mVal)
          {
            lWinText = "A pair of " + CardTypeFromHand(pWinCards[outer].mVal) + "s";
          }
        }
      }
    }
    else if (pWinStr.Contains("high card"))//"High card"
    {
      short[] lValArr = new short[pWinCards.Length];
      for (int loop = 0; loop < pWinCards.Length; loop++)
      {
        lValArr[loop] = pWinCards[loop].mVal;
      }
      Array.Sort(lValArr);
      // An ace (value 0) outranks a king here, so it is named whenever it is present.
      if (lValArr[0] == 0)
        lWinText = "High card, " + CardTypeFromHand(lValArr[0]);
      else
        lWinText = "High card, " + CardTypeFromHand(lValArr[lValArr.Length - 1]);
    }

    return lWinText;
  }
  /// <summary>
  /// Returns null for a null or empty pWinStr. A CloseTo hand type returns pWinStr unchanged before
  /// any card is read.
  /// </summary>
  public static string WinnerStringFromHandTeenPatti(string pWinStr, MpPlayingCard[] pWinCards, LanguageManager pLangManager, short pHandType)
  {
    string lWinText = null;
    if (!string.IsNullOrEmpty(pWinStr))
    {
      string lWinStrLower = pWinStr.ToLower();
      if (pHandType == TPHandRanks.CloseTo)
      {
        return pWinStr;
      }
      else if (lWinStrLower.Contains("sequence"))
      {
        short[] lValArr = new short[pWinCards.Length];
        for (int loop = 0; loop < pWinCards.Length; loop++)
        {
          lValArr[loop] = pWinCards[loop].mVal;
        }
        Array.Sort(lValArr);
        // Same ace-high rule as the poker straight, with the result appended to pWinStr after a space.
        if (lValArr[0] == 0 && lValArr[lValArr.Length - 1] == 12)
          lWinText = pWinStr + " " + CardTypeFromHand(lValArr[0]) + "-High";
        else
          lWinText = pWinStr + " " + CardTypeFromHand(lValArr[lValArr.Length - 1]);
        // Only the first three cards are compared, so pWinCards needs at least three entries;
        // matching suits add the extra label.
        if(pWinCards[0].mSuite == pWinCards[1].mSuite && pWinCards[1].mSuite == pWinCards[2].mSuite)
        {
          lWinText += " Pakki Sequence";
        }
      }
      else if (lWinStrLower.Contains("three"))
      {
        // This exact lowercased name is returned as given, without counting cards.
        if (lWinStrLower == "three jokers!")
        {
          return pWinStr;
        }
        int lCount = 0;
        for (int outer = 0; outer < pWinCards.Length; outer++)
        {
          for (int inner = outer + 1; inner < pWinCards.Length; inner++)
          {
            if (pWinCards[outer].mVal == pWinCards[inner].mVal)
            {
              lCount++;
              if (lCount == 3)
              {
                lWinText = "Three of a kind of " + CardTypeFromHand(pWinCards[outer].mVal) + "s";
                break;
              }
            }
          }
        }
      }
      else if (lWinStrLower.Contains("color"))
      {
        // A colour hand gets fixed text with no card values.
        lWinText = "Color";
      }
      else if (lWinStrLower.Contains("pair"))//"Pair"
      {
        for (int outer = 0; outer < pWinCards.Length; outer++)
        {
          for (int inner = outer + 1; inner < pWinCards.Length; inner++)
          {
            if (pWinCards[outer].mVal == pWinCards[inner].mVal)
            {
              lWinText = "A pair of " + CardTypeFromHand(pWinCards[outer].mVal) + "s";
            }
          }
        }
      }
      else if (lWinStrLower.Contains("high card"))//"High card"
      {
        short[] lValArr = new short[pWinCards.Length];
        for (int loop = 0; loop < pWinCards.Length; loop++)
        {
          lValArr[loop] = pWinCards[loop].mVal;
        }
        Array.Sort(lValArr);
        if (lValArr[0] == 0)
          lWinText = "High card, " + CardTypeFromHand(lValArr[0]);
        else
          lWinText = "High card, " + CardTypeFromHand(lValArr[lValArr.Length - 1]);
      }
    }

    return lWinText;
  }
  /// <summary>
  /// Maps a card value from 0 to 12 to its rank label, ace first and king last; any other value
  /// gives an empty string.
  /// </summary>
  public static string CardTypeFromHand(short pCard)
  {
    switch (pCard)
    {
      case 0:
        return "A";
      case 1:
        return "2";
      case 2:
        return "3";
      case 3:
        return "4";
      case 4:
        return "5";
      case 5:
        return "6";
      case 6:
        return "7";
      case 7:
        return "8";
      case 8:
        return "9";
      case 9:
        return "10";
      case 10:
        return "J";
      case 11:
        return "Q";
      case 12:
        return "K";
    }
    return string.Empty;
  }
}

/// <summary>
/// Simple profanity filter.  
/// </summary>
public class ProfanityFilter
{
  /// <summary>
  /// Whitelisted phrases are stored in lower case, because the censor methods compare them with
  /// lowercased input.
  /// </summary>
  static string[] mAllowedStrings = new string[] { "well played!", "nice hand!", "just a lucky break!", "that was highly unorthodox", "thanks!", "you played well too!", "i am the best there is!", "lets move to a bigger table", "bluffing cant win you forever", "its skill poker!!", "yes!", "heads up table?", "sorry", "you got lucky!", "lets move to texas!", "lets move to dealers choice", "stop raise reraise and play skill poker", "winner winner chicken dinner!", "i had nuts! well played...", "no", "see you later, g2g!" };

  static Regex mProfaneStuff = null;

	public ProfanityFilter()
	{
	}

  /// <summary>
  /// Inits the profanity filter.
  /// </summary>
  public static void InitFilter()
	{
    // Loads the text asset named "profanetexts" from a Resources folder; the regex holds one
    // alternative per non-empty line.
    TextAsset profanetexts = Resources.Load("profanetexts") as TextAsset;

    string[] lines = profanetexts.text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

    // Each non-empty line becomes one alternative in a word-bounded group: lines "foo","bar" give
    // \b(foo|bar)\b. Lines go in as regex syntax, unescaped.
    string pattern = "\\b(";
    for (int i = 0; i < lines.Length; i++)
    {
      if (i < (lines.Length - 1))
      {
        pattern += lines[i] + "|";
      }
      else
      {
        pattern += lines[i];
      }
    }
    pattern += ")\\b";

    // With IgnorePatternWhitespace, unescaped whitespace inside a line is not matched literally,
    // so the terms must avoid relying on it.
    mProfaneStuff = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
  }

  /// <summary>
  /// Censors the non allowed text.
  /// </summary>
  /// <returns>The non allowed text.</returns>
  /// <param name="pInput">P input.</param>
  public static string CensorNonAllowedText(string pInput)
  {
    // Only an exact whole-string match with a whitelisted phrase passes, ignoring case; any other
    // text, including a phrase with extra words, becomes "Text Censored".
    string lInputLower = pInput.ToLower();
    foreach (string s in mAllowedStrings)
    {
      if (lInputLower == s)
        return pInput;
    }
    return "Text Censored";
  }

  /// <summary>
  /// Censors the non allowed text.
  /// </summary>
  /// <returns>The non allowed text.</returns>
  /// <param name="pInput">P input.</param>
  public static string[] CensorNonAllowedText(string[] pInput)
  {
    // The array is changed in place and the same reference is returned; null or empty entries are
    // left as they are.
    if (pInput == null)
      return pInput;

    for (int loop = 0; loop < pInput.Length; loop++)
    {
      if (string.IsNullOrEmpty(pInput[loop]))
        continue;
      string lInputLower = pInput[loop].ToLower();
      bool lIsOk = false;
      foreach (string s in mAllowedStrings)
      {
        if (lInputLower == s)
        {
          lIsOk = true;
          break;
        }
      }
      if (lIsOk == false)
        pInput[loop] = "Text Censored";
    }
    return pInput;
  }

  /// <summary>
  /// Checks whether the input contains profanity.
  /// </summary>
  /// <returns><c>true</c>, if profanity was found, <c>false</c> otherwise.</returns>
  /// <param name="pInput">P input.</param>
  public static bool ContainsProfanity(string pInput)
  {
    // mProfaneStuff is null until InitFilter has run, so calling this earlier throws a
    // NullReferenceException.
    if (mProfaneStuff.IsMatch(pInput))
    {
      return true;
    }
    else
      return false;
  }
}
