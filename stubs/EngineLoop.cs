// Stand-in for the Unity engine's player loop: the host (or a test) drives frames by calling Tick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>Runs at the start of every frame, on the main thread (network delivery hooks here).</summary>
		public static event Action FramePump;

		static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static readonly List<Routine> sRoutines = new List<Routine>();
		static readonly List<KeyValuePair<Object, double>> sDestroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, MethodInfo> sMessages = new Dictionary<string, MethodInfo>();
		static string sPendingScene;
		internal static string sActiveScene = "";
		static double sTime;
		internal static long sFrame;
		internal static long sTapFrame;

		/// <summary>A tap on the screen in the next frame (Input.GetMouseButtonDown(0) answers true in it).</summary>
		public static void Tap() { sTapFrame = sFrame + 1; }

		/// <summary>Every live GameObject of the scene and of DontDestroyOnLoad (prefabs excluded).</summary>
		public static IReadOnlyList<GameObject> AllObjects { get { return sObjects.ToArray(); } }

		/// <summary>The builder that SceneManager.LoadScene(pName) runs, at the start of the next frame.</summary>
		public static void RegisterScene(string pName, Action pBuild) { sScenes[pName] = pBuild; }

		/// <summary>Turns an object (and its children, also ones parented later) into a prefab asset:
		/// out of the scene, no messages, not found by tag; Object.Instantiate makes live copies.</summary>
		public static void MakePrefab(GameObject pObj)
		{
			pObj.mIsAsset = true;
			sObjects.Remove(pObj);
			foreach (Transform lChild in pObj.transform.mChildren) MakePrefab(lChild.gameObject);
		}

		/// <summary>One frame: pumps, then the pending scene, Awake/Start/Update, coroutines, due destroys.</summary>
		public static void Tick(float pDeltaTime)
		{
			sFrame++;
			sTime += pDeltaTime;
			Time.deltaTime = pDeltaTime;
			if (FramePump != null) FramePump();
			if (sPendingScene != null) LoadPendingScene();

			GameObject[] lLive = sObjects.ToArray();
			foreach (GameObject lObj in lLive) if (lObj.transform.mParent == null) WakeTree(lObj);
			List<MonoBehaviour> lRun = new List<MonoBehaviour>();
			foreach (GameObject lObj in lLive)
				if (!lObj.mDestroyed && lObj.activeInHierarchy)
					foreach (Component lComp in lObj.mComponents.ToArray()) if (lComp is MonoBehaviour lB) lRun.Add(lB);
			foreach (MonoBehaviour lB in lRun)
			{
				if (lB.mStarted || !IsRunnable(lB)) continue;
				lB.mStarted = true;
				Send(lB, "Start");
				// Every newly started component gets OnApplicationFocus(true) here. Unity sends it
				// only when the player gains or loses focus, not to components that start later.
				Send(lB, "OnApplicationFocus", true);	// a headless run has the focus from the start
			}
			foreach (MonoBehaviour lB in lRun) if (lB.mStarted && IsRunnable(lB)) Send(lB, "Update");

			StepRoutines();
			RunDueDestroys();
		}

		/// <summary>For tests: destroys every object, clears scenes, coroutines, FramePump handlers and the clock.</summary>
		public static void Reset()
		{
			foreach (GameObject lObj in sObjects.ToArray()) if (lObj.transform.mParent == null) DestroyNow(lObj);
			sObjects.Clear();
			sScenes.Clear();
			sRoutines.Clear();
			sDestroys.Clear();
			sPendingScene = null;
			sActiveScene = "";
			FramePump = null;
			sTime = 0;
			sFrame = 0;
			sTapFrame = 0;
			Time.deltaTime = 0;
		}

		static bool IsRunnable(MonoBehaviour pB) { return !pB.mDestroyed && pB.enabled && pB.gameObject.activeInHierarchy; }

		internal static void Register(GameObject pObj) { sObjects.Add(pObj); }

		internal static void RequestScene(string pName) { sPendingScene = pName; }

		static void LoadPendingScene()
		{
			string lName = sPendingScene;
			sPendingScene = null;
			Action lBuild;
			if (!sScenes.TryGetValue(lName, out lBuild))
			{
				Debug.LogError("Scene '" + lName + "' couldn't be loaded: no builder registered for it");
				return;
			}
			foreach (GameObject lObj in sObjects.ToArray())
				if (lObj.transform.mParent == null && !lObj.mKeepOnLoad) DestroyNow(lObj);
			sActiveScene = lName;
			lBuild();
		}

		/// <summary>Awake on every not yet awoken component of an active, live object and its children.</summary>
		internal static void WakeTree(GameObject pObj)
		{
			if (pObj.mIsAsset || pObj.mDestroyed || !pObj.activeInHierarchy) return;
			foreach (Component lComp in pObj.mComponents.ToArray())
			{
				if (lComp.mAwoken || lComp.mDestroyed) continue;
				lComp.mAwoken = true;
				Send(lComp, "Awake");
			}
			foreach (Transform lChild in pObj.transform.mChildren.ToArray()) WakeTree(lChild.gameObject);
		}

		/// <summary>Calls a message method (any visibility) if the component's class has one.</summary>
		internal static void Send(Component pComp, string pMessage, params object[] pArgs)
		{
			MethodInfo lMethod = FindMethod(pComp.GetType(), pMessage, pArgs.Length);
			if (lMethod == null) return;
			try { lMethod.Invoke(pComp, pArgs.Length == 0 ? null : pArgs); }
			catch (TargetInvocationException e)
			{
				Debug.LogError(pComp.GetType().Name + "." + pMessage + ": " + e.InnerException);
			}
		}

		internal static MethodInfo FindMethod(Type pType, string pName, int pArgCount)
		{
			string lKey = pType.FullName + ":" + pName + ":" + pArgCount;
			MethodInfo lFound;
			if (sMessages.TryGetValue(lKey, out lFound)) return lFound;
			for (Type lT = pType; lFound == null && lT != null && lT != typeof(Component); lT = lT.BaseType)
				foreach (MethodInfo lM in lT.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (lM.Name == pName && lM.GetParameters().Length == pArgCount) { lFound = lM; break; }
			sMessages[lKey] = lFound;
			return lFound;
		}

		// ---- coroutines ----

		sealed class Routine
		{
			public MonoBehaviour mOwner;
			public readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
			public object mWait;
			public double mWakeAt;
			public long mFrame;
			public readonly Coroutine mHandle = new Coroutine();
		}

		internal static Coroutine StartRoutine(MonoBehaviour pOwner, IEnumerator pRoutine)
		{
			Routine lR = new Routine { mOwner = pOwner, mFrame = sFrame };
			lR.mStack.Push(pRoutine);
			Advance(lR);
			if (!lR.mHandle.mDone) sRoutines.Add(lR);
			return lR.mHandle;
		}

		/// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested, to its end first.</summary>
		static void Advance(Routine pR)
		{
			while (pR.mStack.Count > 0)
			{
				IEnumerator lTop = pR.mStack.Peek();
				bool lMore;
				try { lMore = lTop.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError(pR.mOwner.GetType().Name + " coroutine: " + e);
					break;
				}
				if (!lMore) { pR.mStack.Pop(); continue; }
				object lYield = lTop.Current;
				if (lYield is IEnumerator lNested) { pR.mStack.Push(lNested); continue; }
				pR.mWait = lYield;
				if (lYield is WaitForSeconds lW) pR.mWakeAt = sTime + lW.mSeconds;
				return;
			}
			pR.mStack.Clear();
			pR.mHandle.mDone = true;
		}

		static bool IsReady(Routine pR)
		{
			if (pR.mWait is WaitForSeconds) return sTime >= pR.mWakeAt;
			if (pR.mWait is Coroutine lC) return lC.mDone;
			// Any other yield, including null, WaitForEndOfFrame or WaitForFixedUpdate, resumes on
			// a later frame here. Unity resumes WaitForEndOfFrame at the end of the same frame.
			return true;
		}

		static void StepRoutines()
		{
			foreach (Routine lR in sRoutines.ToArray())
			{
				if (lR.mOwner.mDestroyed || lR.mOwner.gameObject.mDestroyed || !lR.mOwner.gameObject.activeInHierarchy)
				{
					lR.mHandle.mDone = true;	// stopped, as when the object is destroyed or deactivated
					sRoutines.Remove(lR);
					continue;
				}
				if (lR.mFrame == sFrame || !IsReady(lR)) continue;
				lR.mFrame = sFrame;
				Advance(lR);
				if (lR.mHandle.mDone) sRoutines.Remove(lR);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object pObj, float pDelay)
		{
			sDestroys.Add(new KeyValuePair<Object, double>(pObj, sTime + pDelay));
		}

		static void RunDueDestroys()
		{
			bool lAny = true;
			while (lAny)
			{
				lAny = false;
				foreach (KeyValuePair<Object, double> lD in sDestroys.ToArray())
				{
					if (lD.Value > sTime) continue;
					sDestroys.Remove(lD);
					DestroyNow(lD.Key);
					lAny = true;
				}
			}
		}

		static void DestroyNow(Object pObj)
		{
			if (pObj.mDestroyed) return;
			if (pObj is GameObject lObj)
			{
				foreach (Transform lChild in lObj.transform.mChildren.ToArray()) DestroyNow(lChild.gameObject);
				foreach (Component lComp in lObj.mComponents.ToArray()) DestroyComponent(lComp);
				lObj.mDestroyed = true;
				if (lObj.transform.mParent != null) lObj.transform.mParent.mChildren.Remove(lObj.transform);
				sObjects.Remove(lObj);
			}
			else if (pObj is Component lComp && !(pObj is Transform))
			{
				DestroyComponent(lComp);
				lComp.gameObject.mComponents.Remove(lComp);
			}
			else if (!(pObj is Transform)) pObj.mDestroyed = true;
		}

		static void DestroyComponent(Component pComp)
		{
			if (pComp.mAwoken) Send(pComp, "OnDestroy");
			pComp.mDestroyed = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object pOriginal, Vector3? pPosition)
		{
			GameObject lSrc = pOriginal as GameObject;
			if ((object)lSrc == null && pOriginal is Component lC) lSrc = lC.gameObject;
			if ((object)lSrc == null) return pOriginal.ShallowCopy();
			Dictionary<object, object> lMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> lSources = new List<Component>();
			GameObject lCopy = CopyTree(lSrc, null, lMap, lSources);
			lCopy.name = lSrc.name + "(Clone)";
			foreach (Component lComp in lSources) CopyFields(lComp, lMap[lComp], lMap, 0);
			if (pPosition.HasValue) lCopy.transform.position = pPosition.Value;
			WakeTree(lCopy);
			return pOriginal is Component ? (Object)lMap[pOriginal] : lCopy;
		}

		static GameObject CopyTree(GameObject pSrc, Transform pParent, Dictionary<object, object> pMap, List<Component> pSources)
		{
			GameObject lObj = new GameObject(pSrc.name);
			lObj.tag = pSrc.tag;
			lObj.mActive = pSrc.mActive;
			pMap[pSrc] = lObj;
			if (pParent != null) { lObj.transform.mParent = pParent; pParent.mChildren.Add(lObj.transform); }
			foreach (Component lComp in pSrc.mComponents)
			{
				Component lNew = lComp is Transform ? lObj.transform : (Component)Activator.CreateInstance(lComp.GetType(), true);
				if (!(lComp is Transform)) lObj.Attach(lNew);
				pMap[lComp] = lNew;
				pSources.Add(lComp);
			}
			foreach (Transform lChild in pSrc.transform.mChildren) CopyTree(lChild.gameObject, lObj.transform, pMap, pSources);
			return lObj;
		}

		/// <summary>Copies the serialized fields (public or [SerializeField], not [NonSerialized]) of one object onto another.</summary>
		static void CopyFields(object pSrc, object pDst, Dictionary<object, object> pMap, int pDepth)
		{
			for (Type lT = pSrc.GetType(); lT != null && lT != typeof(Component) && lT != typeof(Object) && lT != typeof(object); lT = lT.BaseType)
				foreach (FieldInfo lF in lT.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (lF.IsInitOnly || lF.IsDefined(typeof(NonSerializedAttribute), false) || !(lF.IsPublic || lF.IsDefined(typeof(SerializeField), false))) continue;
					if (!IsCopyable(lF.FieldType)) continue;
					lF.SetValue(pDst, CopyValue(lF.GetValue(pSrc), pMap, pDepth));
				}
		}

		static bool IsCopyable(Type pType)
		{
			if (pType.IsValueType || pType == typeof(string) || pType.IsArray || typeof(Object).IsAssignableFrom(pType)) return true;
			if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(pType)) return true;
			if (pType.IsGenericType) return pType.GetGenericTypeDefinition() == typeof(List<>);
			return pType.IsClass && pType.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(pType);
		}

		/// <summary>References into the copied hierarchy go to the copies; arrays, lists and serializable
		/// plain objects are copied; other objects are shared.</summary>
		static object CopyValue(object pValue, Dictionary<object, object> pMap, int pDepth)
		{
			if (pValue == null) return null;
			object lMapped;
			if (pMap.TryGetValue(pValue, out lMapped)) return lMapped;
			if (pValue is UnityEngine.Events.UnityEventBase lEvent) return lEvent.CloneFor(pMap);
			if (pValue is Array lArray)
			{
				Array lNew = (Array)lArray.Clone();
				for (int i = 0; i < lNew.Length; i++) lNew.SetValue(CopyValue(lArray.GetValue(i), pMap, pDepth), i);
				return lNew;
			}
			Type lT = pValue.GetType();
			if (lT.IsGenericType && lT.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList lNew = (IList)Activator.CreateInstance(lT);
				foreach (object lItem in (IList)pValue) lNew.Add(CopyValue(lItem, pMap, pDepth));
				return lNew;
			}
			bool lPlain = !(pValue is Object) && !lT.IsPrimitive && !lT.IsEnum && lT != typeof(string) && lT.IsDefined(typeof(SerializableAttribute), false);
			if (!lPlain || pDepth >= 10) return pValue;
			object lCopy = lT.IsValueType ? RuntimeHelpers.GetObjectValue(pValue)
				: lT.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(lT, true) : RuntimeHelpers.GetUninitializedObject(lT);
			CopyFields(pValue, lCopy, pMap, pDepth + 1);
			return lCopy;
		}
	}
}
