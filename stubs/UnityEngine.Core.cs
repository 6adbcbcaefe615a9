// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, RectTransform, coroutine yields, Time, attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed;

		public virtual string name { get; set; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		/// <summary>Destroyed at the end of the frame in which the delay (frame time) has passed.</summary>
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj != null) EngineLoop.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject lObj = target is Component lComp ? lComp.gameObject : target as GameObject;
			if ((object)lObj != null) lObj.mKeepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)EngineLoop.Clone(original, position);
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		/// <summary>As in the engine, a destroyed object compares equal to null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool lANull = (object)a == null || a.mDestroyed;
			bool lBNull = (object)b == null || b.mDestroyed;
			if (lANull || lBNull) return lANull && lBNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return base.Equals(other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActive = true;
		internal bool mKeepOnLoad;
		internal bool mIsAsset;

		public string tag = "Untagged";

		/// <summary>Every object has a RectTransform (a Transform with the UI layout values).</summary>
		public GameObject(string name)
		{
			this.name = name;
			Attach(new RectTransform());
			EngineLoop.Register(this);
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }

		public bool activeInHierarchy
		{
			get { return mActive && (transform.mParent == null || transform.mParent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			mActive = value;
			if (value) EngineLoop.WakeTree(this);
		}

		internal void Attach(Component pComp)
		{
			pComp.mGameObject = this;
			mComponents.Add(pComp);
		}

		/// <summary>Awake runs at once when the object is active (otherwise when it first becomes active).</summary>
		public T AddComponent<T>() where T : Component
		{
			if (typeof(Transform).IsAssignableFrom(typeof(T))) return transform as T;
			T lComp = (T)Activator.CreateInstance(typeof(T), true);
			Attach(lComp);
			EngineLoop.WakeTree(this);
			return lComp;
		}

		public T GetComponent<T>()
		{
			foreach (Component lComp in mComponents) if (lComp is T lFound) return lFound;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> lList = new List<T>();
			foreach (Component lComp in mComponents) if (lComp is T lFound) lList.Add(lFound);
			return lList.ToArray();
		}

		/// <summary>Depth first over this object and its children; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> lList = new List<T>();
			Collect(this, lList, includeInactive);
			return lList.ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] lAll = GetComponentsInChildren<T>(includeInactive);
			return lAll.Length > 0 ? lAll[0] : default(T);
		}

		static void Collect<T>(GameObject pObj, List<T> pList, bool pIncludeInactive)
		{
			if (!pIncludeInactive && !pObj.activeInHierarchy) return;
			foreach (Component lComp in pObj.mComponents) if (lComp is T lFound) pList.Add(lFound);
			foreach (Transform lChild in pObj.transform.mChildren) Collect(lChild.gameObject, pList, pIncludeInactive);
		}

		/// <summary>The first active live object with the tag, or null.</summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject lObj in EngineLoop.AllObjects)
				if (lObj.tag == tag && !lObj.mDestroyed && lObj.activeInHierarchy) return lObj;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;

		public GameObject gameObject { get { return mGameObject; } }

		public Transform transform { get { return mGameObject.transform; } }

		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool mEnabled = true;

		/// <summary>A disabled behaviour gets no Start or Update.</summary>
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted;

		/// <summary>Runs the routine at once up to its first yield, then resumes it in the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartRoutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo lMethod = EngineLoop.FindMethod(GetType(), methodName, 0);
			if (lMethod == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: " + GetType().Name + " has no such method");
				return null;
			}
			return StartCoroutine((IEnumerator)lMethod.Invoke(this, null));
		}
	}

	/// <summary>Position and scale compose through the parents; rotation is kept as plain angles.</summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 eulerAngles;

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
			set { localPosition = mParent == null ? value : Divide(value - mParent.position, mParent.lossyScale); }
		}

		public Vector3 lossyScale { get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); } }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		/// <summary>With worldPositionStays the world position and scale are kept, else the local ones.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 lPos = position, lScale = lossyScale;
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = p;
			if (p != null) p.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = lPos;
				localScale = p == null ? lScale : Divide(lScale, p.lossyScale);
			}
			if (p != null && p.gameObject.mIsAsset && !gameObject.mIsAsset) EngineLoop.MakePrefab(gameObject);
			else EngineLoop.WakeTree(gameObject);
		}

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index) { return mChildren[index]; }

		/// <summary>A child by name, or a descendant by a path "a/b"; inactive ones too; null if none.</summary>
		public Transform Find(string n)
		{
			Transform lCur = this;
			foreach (string lPart in n.Split('/'))
			{
				Transform lNext = null;
				foreach (Transform lChild in lCur.mChildren) if (lChild.gameObject.name == lPart) { lNext = lChild; break; }
				if (lNext == null) return null;
				lCur = lNext;
			}
			return lCur;
		}

		public void DetachChildren()
		{
			foreach (Transform lChild in mChildren.ToArray()) lChild.SetParent(null, true);
		}

		public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }
	}

	/// <summary>Layout values kept as set; rect is sizeDelta placed around the pivot.</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal bool mDone;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	/// <summary>Yielded from a coroutine, it holds the coroutine while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }

		public bool MoveNext() { return keepWaiting; }

		public void Reset() { }
	}

	/// <summary>The pointer: mouse button 0 is down in the frame that EngineLoop.Tap chose.</summary>
	public static class Input
	{
		public static bool GetMouseButtonDown(int button) { return button == 0 && EngineLoop.sTapFrame == EngineLoop.sFrame; }
	}

	public static class Time
	{
		/// <summary>The time of the current frame, as given to EngineLoop.Tick.</summary>
		public static float deltaTime { get; internal set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
