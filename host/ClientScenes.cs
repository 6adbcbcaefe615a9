using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The client's scenes, built as the editor would have laid them out: blank placeholder objects
/// with the project's components, wired as their public fields and child lookups need. The lobby
/// and table issues fill their scenes here.
/// </summary>
public static class ClientScenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene("00Logo", BuildLogo);
		EngineLoop.RegisterScene("01Login", BuildLogin);
		EngineLoop.RegisterScene("02Game_select", BuildGameSelect);
		EngineLoop.RegisterScene("03main_screen", BuildTexasLobby);
		EngineLoop.RegisterScene("05TeenPattiLobby", BuildTeenPattiLobby);
		EngineLoop.RegisterScene(GameClient.TexasTableScene, BuildTexasTable);
		EngineLoop.RegisterScene(GameClient.TeenPattiTableScene, BuildTeenPattiTable);
	}

	/// <summary>A new object under pParent (a root object when null).</summary>
	public static GameObject Make(string pName, GameObject pParent)
	{
		GameObject aObj = new GameObject(pName);
		if (pParent != null)
			aObj.transform.SetParent(pParent.transform);
		return aObj;
	}

	/// <summary>An object with a Text showing pText.</summary>
	public static Text MakeText(string pName, GameObject pParent, string pText)
	{
		Text aText = Make(pName, pParent).AddComponent<Text>();
		aText.text = pText;
		return aText;
	}

	static CanvasGroup MakeGroup(string pName, GameObject pParent, float pAlpha)
	{
		CanvasGroup aGroup = Make(pName, pParent).AddComponent<CanvasGroup>();
		aGroup.alpha = pAlpha;
		return aGroup;
	}

	static void BuildLogo()
	{
		GameObject aRoot = Make("LogoUI", null);
		LogoUIManager aLogo = aRoot.AddComponent<LogoUIManager>();
		aLogo.Connecting = MakeGroup("Connecting", aRoot, 1.0f);
		MakeText("Text", aLogo.Connecting.gameObject, "Connecting...");
		aLogo.FailMsg = MakeGroup("FailMsg", aRoot, 0.0f);
		MakeText("Text", aLogo.FailMsg.gameObject, "Could not connect. Retry: call LogoUI LogoUIManager AttemptReconnect");
		aLogo.Fader = MakeGroup("Fader", aRoot, 0.0f);
	}

	static void BuildLogin()
	{
		GameObject aRoot = Make("LoginUI", null);
		aRoot.AddComponent<LangLocalizationManager>();
		LoginScreenScroller aLogin = aRoot.AddComponent<LoginScreenScroller>();
		aLogin.mAnim = aRoot.AddComponent<Animator>();
		aLogin.Camera = Make("Camera", aRoot).AddComponent<Camera>();
		aLogin.Camera.gameObject.AddComponent<IcObjectMover>();
		aLogin.mCanvas = Make("Canvas", aRoot).AddComponent<Canvas>();
		aLogin.CanvasObj = aLogin.mCanvas.gameObject;
		aLogin.mUIBase = Make("UIBase", aLogin.CanvasObj);
		aLogin.mUIBase.AddComponent<IcObjectMover>();
		GameObject aPanel = Make("Panel", aLogin.mUIBase);
		MakeText("Text", aPanel, "Log in: call LoginUI LoginScreenScroller AttemptLogin 6 <email> <password> false (5 ... true registers; StartMove 4: as a guest)");
		aLogin.PanelVec = new GameObject[] { aPanel };
		aLogin.InfoDialog = MakeInfoDialog();
	}

	/// <summary>The info dialog prefab: a Text that UIPrefabInfoDialog fills.</summary>
	public static GameObject MakeInfoDialog()
	{
		GameObject aDialog = Make("InfoDialog", null);
		aDialog.AddComponent<RectTransform>();
		aDialog.AddComponent<UIPrefabInfoDialog>();
		MakeText("Text", aDialog, string.Empty);
		EngineLoop.MakePrefab(aDialog);
		return aDialog;
	}

	static void BuildGameSelect()
	{
		GameObject aRoot = Make("GameSelectUI", null);
		aRoot.AddComponent<LangLocalizationManager>();
		GameObject aDisclaimerObj = Make("Disclaimer", aRoot);
		aDisclaimerObj.AddComponent<Animator>();
		DisclaimerScript aDisclaimer = aDisclaimerObj.AddComponent<DisclaimerScript>();
		aDisclaimer.HeadingKey = "Legal.DisclaimerHeading";
		aDisclaimer.TextKey = "Legal.DisclaimerData";
		aDisclaimer.mHeading = MakeText("Heading", aDisclaimerObj, string.Empty);
		aDisclaimer.mContent = MakeText("Content", aDisclaimerObj, string.Empty);
		aDisclaimer.LangManagerObj = aRoot;
	}

	static void BuildTexasLobby()
	{
		Make("TexasLobbyUI", null);
	}

	static void BuildTeenPattiLobby()
	{
		Make("TeenPattiLobbyUI", null);
	}

	/// <summary>The table menu: GameUIMain with its exit menu and stand-up button.</summary>
	static GameObject MakeTableMenu()
	{
		GameObject aRoot = Make("GameUI", null);
		GameUIMain aMain = aRoot.AddComponent<GameUIMain>();
		aMain.ExitMenuObj = Make("ExitMenu", aRoot);
		aMain.ExitMenuObj.AddComponent<Animator>();
		aMain.BaseMenuObj = Make("BaseMenu", aRoot);
		aMain.BaseMenuObj.AddComponent<Animator>();
		aMain.StandUpButton = Make("StandUpButton", aRoot);
		aMain.StandUpButton.AddComponent<CanvasGroup>();
		aMain.StandUpButton.AddComponent<IcAlphaFader>();
		aMain.SoundPlayer = Make("SoundPlayer", aRoot).AddComponent<SfxPlayer>();
		aMain.ScreenShotName = "shot";
		return aRoot;
	}

	static void BuildTexasTable()
	{
		MakeTableMenu();
	}

	static void BuildTeenPattiTable()
	{
		MakeTableMenu();
	}
}
