using UnityEngine;

/// <summary>
/// Plays the game's sound effects by name. A headless run has no audio: it logs the effect.
/// </summary>
public class SfxPlayer : MonoBehaviour
{
	public void PlaySfx(string pName)
	{
		GenLog.Log("{0}: {1}", GetType().Name, pName);
	}
}
