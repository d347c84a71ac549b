using UnityEngine;

/// <summary>
/// Plays the scene's click sound from the AudioSource on its own object.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public void playClickSound ()
	{
		GetComponent<AudioSource> ().Play ();
	}
}
