// Stand-in for SmartLocalization's LanguageManager: texts from a plain language file (lines key=value) that ships with the game.
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
	public class LanguageManager
	{
		static LanguageManager sInstance;

		Dictionary<string, string> mTexts;
		string mLoadedFrom;

		public static LanguageManager Instance { get { return sInstance ?? (sInstance = new LanguageManager()); } }

		/// <summary>language.txt under Resources.RootPath. Read again when changed.</summary>
		static string FilePath { get { return Path.Combine(UnityEngine.Resources.RootPath, "language.txt"); } }

		/// <summary>The text for the key ("\n" in a value is a line break); a missing key returns the key.</summary>
		public string GetTextValue(string key)
		{
			string lPath = FilePath;
			if (mLoadedFrom != lPath) Load(lPath);
			string lText;
			return key != null && mTexts.TryGetValue(key, out lText) ? lText : key;
		}

		void Load(string pPath)
		{
			mLoadedFrom = pPath;
			mTexts = new Dictionary<string, string>();
			if (!File.Exists(pPath))
			{
				UnityEngine.Debug.LogWarning("LanguageManager: no language file at " + pPath + "; keys stand for their texts");
				return;
			}
			foreach (string lLine in File.ReadAllLines(pPath))
			{
				int lEq = lLine.IndexOf('=');
				if (lEq > 0 && !lLine.StartsWith("#")) mTexts[lLine.Substring(0, lEq).Trim()] = lLine.Substring(lEq + 1).Replace("\\n", "\n");
			}
		}
	}
}
