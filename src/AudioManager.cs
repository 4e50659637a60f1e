using UnityEngine;

/// <summary>
/// Plays the music and the button sounds. Clips load by name from Resources (Music/, Sounds/); the
/// settings' music and sound switches mute the two sources, from the saved settings at start.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public enum btnSE
	{
		GET
	}

	public AudioSource musicSource;
	public AudioSource soundSource;

	void Start()
	{
		PersistentSingleton<SDGameManager>.Instance.UpdateMusicAndSoundState();
	}

	public void PlayButtonSound(int id)
	{
		if (soundSource.mute)
		{
			return;
		}
		soundSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/button" + id));
	}

	public void ChangeMusicTo(string name)
	{
		musicSource.clip = Resources.Load<AudioClip>("Music/" + name);
		musicSource.loop = true;
		musicSource.Play();
	}
}
