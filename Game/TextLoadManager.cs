/*
 * Keeps a key-to-text table filled from '#'-separated rows and turns shop and item indices into
 * localized names, intros and scripts. Every lookup goes through LocaleText, which gives an empty
 * string for a missing key, so callers get empty text, not an exception.
 */
using System.Collections.Generic;
using System;

public class TextLoadManager
{
	private Dictionary<string, string> TextDictionary;

	private static TextLoadManager instance;

	protected TextLoadManager()
	{
		TextDictionary = new Dictionary<string, string>();
	}

	public static TextLoadManager GetInstance()
	{
		if (instance == null)
		{
			instance = new TextLoadManager();
		}

		return instance;
	}

    public void SplitData(List<string> arrList)
	{
		foreach (string str in arrList)
		{
			int i = 0;
			string[] splitData = str.Split('#');
			// Only the first two fields are used; a repeated key makes Add throw.
			string key = splitData[i++];
			string value = splitData[i++];
		
			TextDictionary.Add(key, value);
		}
	}

	public string LocaleTextKey(string key)
	{
		string text = LocaleText(key);
		// Falls back to the key itself when there is no text or the text is empty.
		return string.IsNullOrEmpty(text) ? key : text;
	}

	public string LocaleText(string key)
	{
		try
		{
			// Stored texts hold the two characters backslash and n, which are turned into real
			// line breaks here.
			return TextDictionary[key].Replace("\\n", "\n");
		}
		catch (KeyNotFoundException)
		{
			return string.Empty;
		}
	}

	public string ShopNameLocaleText(int index)
	{
		string text = null;

		// Indices 1000 to 3999 share one text per thousand; 4000 to 9999 each have their own key,
		// so 6010 reads ~shop6010; any other index gives empty text.
		switch (index / 1000)
		{
			case 1:
				text = LocaleText("~shop1000");
				break;
			case 2:
				text = LocaleText("~shop2000");
				break;
			case 3:
				text = LocaleText("~shop3000");
				break;
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
				text = LocaleText("~shop" + index);
				break;
		}

		return string.IsNullOrEmpty(text) ? string.Empty : text;
	}

    public string ShopIntroLocaleText(int index, int amount)
    {
        string text = null;

        switch (index / 1000)
        {
            case 1:
                text = LocaleText("~shopintro1000");
                break;
            case 2:
                text = LocaleText("~shopintro2000");
                break;
            case 3:
                text = LocaleText("~shopintro3000");
                break;
            case 4:
            case 5:
                // 4123 looks up "~shopintro4000", one text for the range, with the amount in it.
                text = string.Format(LocaleText("~shopintro" + ((index / 1000) * 1000)), amount);
                break;
            case 6:
            case 7:
            case 8:
                // 9000 to 9999 has no case here, so those intros come back empty although
                // ShopNameLocaleText names them.
                text = LocaleText("~shopintro" + index);
                break;
        }

        return string.IsNullOrEmpty(text) ? string.Empty : text;
    }

    public string ItemNameLocaleText(int index)
    {
        string text = LocaleText("~item" + index);

        if (string.IsNullOrEmpty(text))
        {
            text = string.Empty;
        }
        
        return text;
    }

    public string ItemScriptLocaleText(int index)
    {
        string text = LocaleText("~script" + index);

        return string.IsNullOrEmpty(text) ? string.Empty : text;
    }

    public string ItemIntroLocaleText(int index, int time)
    {
        string text = null;

        // Switches on the item type in the last three digits: 1004 uses the 4000 shop intro with
        // the time filled in, and 1012 uses the unformatted 6000 one.
        switch (index % 1000)
        {
            case 3:
            case 4:
            case 5:
                text = string.Format(LocaleText("~shopintro4000"), time);
                break;
            case 9:
            case 10:
            case 11:
                text = string.Format(LocaleText("~shopintro5000"), time);
                break;
            case 12:
                text = LocaleText("~shopintro6000");
                break;
            case 13:
                text = LocaleText("~shopintro6003");
                break;
        }

        return string.IsNullOrEmpty(text) ? string.Empty : text;
    }

	public void Destroy()
	{
		TextDictionary.Clear();
		instance = null;
	}
}
