/*
 * Keeps a mute button's sprite in step with the global audio listener volume, and switches the
 * volume between 0 and 1 when the sprite is clicked.
 */
using UnityEngine;

public class MuteSounds : MonoBehaviour {

	public Sprite mutedSprite;
	private Sprite initSprite;
	
	/// <summary>
	/// Static, so all instances share it; each Start resets it to false.
	/// </summary>
	static bool mIsMuted;

	// Use this for initialization
	void Start () {
		mIsMuted = false;
		initSprite = this.gameObject.GetComponent<SpriteRenderer>().sprite;
		if (AudioListener.volume < 0.01f)
		{
			Mute(true);
		}
	}

	void Update () {
		// The gap between 0.01 and 0.1 stops the state from flipping on small changes; volumes in
		// between leave it as it is.
		if (AudioListener.volume < 0.01f && ! mIsMuted)
		{
			Mute(true);
		}
		else if (AudioListener.volume > 0.1f && mIsMuted)
		{
			Mute(false);
		}
	}

	void OnMouseDown()
	{
		if (AudioListener.volume > 0.1f)
		{
			Mute(true);
		}
		else
		{
			Mute(false);
		}
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus && mIsMuted)
		{
			Mute (true);
		}
	}

	void Mute(bool pMute)
	{
		if (pMute)
		{
			mIsMuted = true;
			AudioListener.volume = 0;
			this.gameObject.GetComponent<SpriteRenderer>().sprite = mutedSprite;
		}
		else
		{
			mIsMuted = false;
			AudioListener.volume = 1;
			this.gameObject.GetComponent<SpriteRenderer>().sprite = initSprite;
		}
	}
}
