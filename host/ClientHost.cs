using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// `host client`: the engine's part for the client. Makes the objects that live across scenes
/// (GameClient on "NetworkClient", MpEventManager on "MpClientEventManager"), registers the
/// scenes, loads 00Logo and runs the frame loop, taking a person's clicks and typing as commands
/// on standard input:
///   call &lt;objectPath&gt; &lt;Component&gt; &lt;Method&gt; [args...]   a button press
///   set &lt;objectPath&gt; &lt;text&gt;                            an InputField's text
///   texts                                              every Text of the scene with its path
///   images                                             every Image with a sprite (cards: "cards_N", N = suit * 13 + rank)
///   scene                                              the scene's name
///   tap                                                a tap on the screen for one frame
///   quit
/// </summary>
public static class ClientHost
{
	public static int Run(string[] pArgs)
	{
		string aServer = "127.0.0.1";
		int aPort = 7777;
		int aLanPort = 19402;
		string aData = "client-data";
		for (int i = 1; i + 1 < pArgs.Length; i += 2)
		{
			string aValue = pArgs[i + 1];
			switch (pArgs[i])
			{
				case "--server": aServer = aValue; break;
				case "--port": aPort = int.Parse(aValue); break;
				case "--lan-port": aLanPort = int.Parse(aValue); break;
				case "--data": aData = aValue; break;
				default: Console.WriteLine("unknown setting " + pArgs[i]); return 1;
			}
		}
		// Before the objects: GameClient's Awake reads the stored data.
		Application.persistentDataPath = System.IO.Path.GetFullPath(aData);

		Start(aServer, aPort, aLanPort);

		ConcurrentQueue<string> aLines = new ConcurrentQueue<string>();
		Thread aReader = new Thread(() =>
		{
			string aLine;
			while ((aLine = Console.ReadLine()) != null)
				aLines.Enqueue(aLine);
		});
		aReader.IsBackground = true;
		aReader.Start();

		Stopwatch aClock = Stopwatch.StartNew();
		double aLast = 0.0;
		while (true)
		{
			double aNow = aClock.Elapsed.TotalSeconds;
			EngineLoop.Tick((float)(aNow - aLast));
			aLast = aNow;

			string aCmd;
			while (aLines.TryDequeue(out aCmd))
			{
				if (aCmd.Trim() == "quit")
				{
					PlayerPrefs.Save();
					return 0;
				}
				try
				{
					Command(aCmd);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
				}
			}
			Thread.Sleep(10);
		}
	}

	/// <summary>
	/// The objects that live across scenes, the scenes, and 00Logo to start with.
	/// </summary>
	public static GameClient Start(string pServer, int pPort, int pLanPort)
	{
		GameObject aNetObj = new GameObject("NetworkClient");
		aNetObj.tag = "NetworkClient";
		aNetObj.SetActive(false);
		GameClient aClient = aNetObj.AddComponent<GameClient>();
		aClient.mVirtualCurrencyServerIP = pServer;
		aClient.mRealCurrencyServerIP = pServer;
		aClient.mServerPort = pPort;
		aClient.mLanListenPort = pLanPort;
		aNetObj.SetActive(true);
		UnityEngine.Object.DontDestroyOnLoad(aNetObj);

		GameObject aEventObj = new GameObject("MpClientEventManager");
		aEventObj.tag = "MpClientEventManager";
		aEventObj.AddComponent<MpEventManager>();
		UnityEngine.Object.DontDestroyOnLoad(aEventObj);

		ClientScenes.Register();
		SceneManager.LoadScene("00Logo");
		return aClient;
	}

	static void Command(string pLine)
	{
		List<string> aWords = Split(pLine);
		if (aWords.Count == 0)
			return;
		switch (aWords[0])
		{
			case "scene":
				Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
				break;
			case "tap":
				EngineLoop.Tap();
				Console.WriteLine("tapped");
				break;
			case "texts":
				foreach (GameObject aObj in EngineLoop.AllObjects)
				{
					Text aText = aObj.GetComponent<Text>();
					if (aText != null && aObj.activeInHierarchy)
						Console.WriteLine("text: " + PathOf(aObj) + (IsHidden(aObj) ? " (hidden)" : "") + " = " + aText.text);
				}
				break;
			case "images":
				// Cards and pictures: every Image with a sprite, with its card state where it has one.
				foreach (GameObject aObj in EngineLoop.AllObjects)
				{
					Image aImage = aObj.GetComponent<Image>();
					Animator aAnim = aObj.GetComponent<Animator>();
					if (aImage != null && aImage.overrideSprite != null && aObj.activeInHierarchy && (aAnim == null || aAnim.GetInteger("CardState") != 0))
						Console.WriteLine("image: " + PathOf(aObj) + (IsHidden(aObj) ? " (hidden)" : "") + " = " + aImage.overrideSprite.name + (aAnim != null ? " (CardState " + aAnim.GetInteger("CardState") + ")" : ""));
				}
				break;
			case "set":
			{
				int aStart = pLine.IndexOf(aWords[1]) + aWords[1].Length;
				InputField aField = Need(aWords[1]).GetComponent<InputField>();
				aField.text = pLine.Substring(aStart).Trim();
				// The field shows what is typed in its Text, where a script may read it.
				Text aShown = aField.GetComponent<Text>();
				if (aShown != null)
					aShown.text = aField.text;
				Console.WriteLine("set: " + aWords[1] + " = " + aField.text);
				break;
			}
			case "call":
				Call(Need(aWords[1]), aWords[2], aWords[3], aWords.GetRange(4, aWords.Count - 4));
				break;
			default:
				Console.WriteLine("commands: call <objectPath> <Component> <Method> [args...] | set <objectPath> <text> | texts | images | scene | tap | quit");
				break;
		}
	}

	/// <summary>Words split at spaces; "double quotes" keep spaces in one word.</summary>
	static List<string> Split(string pLine)
	{
		List<string> aWords = new List<string>();
		StringBuilder aWord = null;
		bool aQuoted = false;
		foreach (char aChar in pLine)
		{
			if (aChar == '"') { aQuoted = !aQuoted; if (aWord == null) aWord = new StringBuilder(); }
			else if (aChar == ' ' && !aQuoted) { if (aWord != null) aWords.Add(aWord.ToString()); aWord = null; }
			else { if (aWord == null) aWord = new StringBuilder(); aWord.Append(aChar); }
		}
		if (aWord != null)
			aWords.Add(aWord.ToString());
		return aWords;
	}

	/// <summary>The live object at "root/child/...", null if none (the tests find objects so too).
	/// Of children that share a name (rows made from one prefab), "name#n" is the n-th from 0.</summary>
	public static GameObject Find(string pPath)
	{
		string[] aParts = pPath.Split('/');
		foreach (GameObject aObj in EngineLoop.AllObjects)
		{
			if (aObj.transform.parent != null || aObj.name != aParts[0])
				continue;
			Transform aChild = aObj.transform;
			for (int i = 1; i < aParts.Length && aChild != null; i++)
			{
				string[] aName = aParts[i].Split('#');
				int aNth = aName.Length > 1 ? int.Parse(aName[1]) : 0;
				Transform aParent = aChild;
				aChild = null;
				foreach (Transform aSibling in aParent)
					if (aSibling.gameObject.name == aName[0] && aNth-- == 0)
					{
						aChild = aSibling;
						break;
					}
			}
			if (aChild != null)
				return aChild.gameObject;
		}
		return null;
	}

	static GameObject Need(string pPath)
	{
		GameObject aObj = Find(pPath);
		if (aObj == null)
			throw new ArgumentException("no object " + pPath);
		return aObj;
	}

	/// <summary>The object's path, "name#n" where it is the n-th (n &gt; 0) of children sharing a name.</summary>
	static string PathOf(GameObject pObj)
	{
		string aPath = null;
		for (Transform aTrans = pObj.transform; aTrans != null; aTrans = aTrans.parent)
		{
			int aNth = 0;
			if (aTrans.parent != null)
				foreach (Transform aSibling in aTrans.parent)
				{
					if (aSibling == aTrans)
						break;
					if (aSibling.gameObject.name == aTrans.gameObject.name)
						aNth++;
				}
			aPath = aTrans.gameObject.name + (aNth > 0 ? "#" + aNth : "") + (aPath == null ? "" : "/" + aPath);
		}
		return aPath;
	}

	/// <summary>True under a CanvasGroup faded out to nothing.</summary>
	static bool IsHidden(GameObject pObj)
	{
		for (Transform aTrans = pObj.transform; aTrans != null; aTrans = aTrans.parent)
		{
			CanvasGroup aGroup = aTrans.gameObject.GetComponent<CanvasGroup>();
			if (aGroup != null && aGroup.alpha <= 0.0f)
				return true;
		}
		return false;
	}

	/// <summary>A button press: the component's public method whose parameters take the words; or a
	/// click on the object itself: OnMouseDown, the message the engine sends (also a private one).</summary>
	static void Call(GameObject pObj, string pComponent, string pMethod, List<string> pArgs)
	{
		foreach (Component aComp in pObj.GetComponents<Component>())
		{
			if (aComp.GetType().Name != pComponent)
				continue;
			foreach (MethodInfo aMethod in aComp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] aParams = aMethod.GetParameters();
				if (aMethod.Name != pMethod || aParams.Length != pArgs.Count || (!aMethod.IsPublic && pMethod != "OnMouseDown"))
					continue;
				object[] aValues = new object[aParams.Length];
				bool aFits = true;
				for (int i = 0; i < aParams.Length && aFits; i++)
					aFits = Convert(pArgs[i], aParams[i].ParameterType, out aValues[i]);
				if (!aFits)
					continue;
				object aResult = aMethod.Invoke(aComp, aValues);
				Console.WriteLine("called: " + pComponent + "." + pMethod + (aResult != null ? " = " + aResult : ""));
				return;
			}
			throw new ArgumentException("no public " + pMethod + " taking " + pArgs.Count + " such arguments on " + pComponent);
		}
		throw new ArgumentException("no component " + pComponent + " on " + PathOf(pObj));
	}

	static bool Convert(string pWord, Type pType, out object pValue)
	{
		pValue = null;
		CultureInfo aInv = CultureInfo.InvariantCulture;
		if (pType == typeof(string)) { pValue = pWord; return true; }
		if (pType == typeof(int)) { int aVal; bool aOk = int.TryParse(pWord, NumberStyles.Integer, aInv, out aVal); pValue = aVal; return aOk; }
		if (pType == typeof(short)) { short aVal; bool aOk = short.TryParse(pWord, NumberStyles.Integer, aInv, out aVal); pValue = aVal; return aOk; }
		if (pType == typeof(long)) { long aVal; bool aOk = long.TryParse(pWord, NumberStyles.Integer, aInv, out aVal); pValue = aVal; return aOk; }
		if (pType == typeof(float)) { float aVal; bool aOk = float.TryParse(pWord, NumberStyles.Float, aInv, out aVal); pValue = aVal; return aOk; }
		if (pType == typeof(bool)) { bool aVal; bool aOk = bool.TryParse(pWord, out aVal); pValue = aVal; return aOk; }
		if (pType == typeof(GameObject)) { pValue = Need(pWord); return true; }
		return false;
	}
}
