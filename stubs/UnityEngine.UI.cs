// Stand-in for UnityEngine.Events and UnityEngine.UI: events with listeners, and the UI components as plain state holders.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal List<Delegate> mCalls = new List<Delegate>();

		/// <summary>For Instantiate: listeners on objects of the copied hierarchy are moved to the copies.</summary>
		internal UnityEventBase CloneFor(IDictionary<object, object> pMap)
		{
			UnityEventBase lCopy = (UnityEventBase)MemberwiseClone();
			lCopy.mCalls = new List<Delegate>();
			foreach (Delegate lCall in mCalls)
			{
				object lTarget;
				lCopy.mCalls.Add(lCall.Target != null && pMap.TryGetValue(lCall.Target, out lTarget)
					? Delegate.CreateDelegate(lCall.GetType(), lTarget, lCall.Method) : lCall);
			}
			return lCopy;
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { mCalls.Add(call); }
		public void Invoke() { foreach (Delegate lCall in mCalls.ToArray()) ((UnityAction)lCall)(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { mCalls.Add(call); }
		public void Invoke(T0 arg0) { foreach (Delegate lCall in mCalls.ToArray()) ((UnityAction<T0>)lCall)(arg0); }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public bool resizeTextForBestFit;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		[SerializeField] Sprite mOverrideSprite;
		public float fillAmount = 1f;

		/// <summary>Reads back the sprite shown: the override if set, else sprite.</summary>
		public Sprite overrideSprite { get { return mOverrideSprite ?? sprite; } set { mOverrideSprite = value; } }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;

		/// <summary>The target graphic: the Image on the same object.</summary>
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class ToggleGroup : MonoBehaviour { }

	public class Toggle : Selectable
	{
		[SerializeField] bool mIsOn;
		public ToggleGroup group;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		/// <summary>A change fires onValueChanged; turning on turns off the others of the group.</summary>
		public bool isOn
		{
			get { return mIsOn; }
			set
			{
				if (mIsOn == value) return;
				mIsOn = value;
				if (value && (object)group != null)
					foreach (GameObject lObj in EngineLoop.AllObjects)
						foreach (Toggle lOther in lObj.GetComponents<Toggle>())
							if (lOther != this && ReferenceEquals(lOther.group, group)) lOther.isOn = false;
				onValueChanged.Invoke(value);
			}
		}
	}

	/// <summary>value is kept within minValue..maxValue when set; a change fires onValueChanged.</summary>
	public class Slider : Selectable
	{
		public float minValue = 0f;
		public float maxValue = 1f;
		[SerializeField] float mValue;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		public float value
		{
			get { return mValue; }
			set
			{
				float lValue = Math.Max(minValue, Math.Min(maxValue, value));
				if (mValue == lValue) return;
				mValue = lValue;
				onValueChanged.Invoke(lValue);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		[SerializeField] float mValue;
		public int numberOfSteps;

		public float value { get { return mValue; } set { mValue = Math.Clamp(value, 0f, 1f); } }
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;

			public OptionData(string text) { this.text = text; }
		}

		public List<OptionData> options = new List<OptionData>();
		[SerializeField] int mValue;

		/// <summary>An index into options, kept within them when set.</summary>
		public int value { get { return mValue; } set { mValue = Math.Max(0, Math.Min(options.Count - 1, value)); } }

		public void ClearOptions() { options.Clear(); mValue = 0; }

		public void AddOptions(List<string> options)
		{
			foreach (string lText in options) this.options.Add(new OptionData(lText));
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}
