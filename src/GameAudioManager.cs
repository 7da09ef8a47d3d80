using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music; clips load by path through Resources.
/// </summary>
public class GameAudioManager : MonoBehaviour
{
	public static GameAudioManager Instance = null;

	public AudioSource SoundSource;
	public AudioSource UISoundSource;
	public AudioSource MusicSource;

	private AudioClip m_pMusicBefore;

	void Awake()
	{
		Instance = this;
	}

	public void PlaySound(string strName, float fVolume = 1.0f)
	{
		PlaySoundWithPitch(strName, fVolume, 1.0f);
	}

	public void PlaySound(string strName, bool bUI)
	{
		Play(bUI ? UISoundSource : SoundSource, strName, 1.0f, 1.0f);
	}

	/// <summary>
	/// Plays one of strName1 .. strNameCount.
	/// </summary>
	public void PlaySoundRange(string strName, int iCount, float fVolume = 1.0f)
	{
		PlaySound(strName + Random.Range(1, iCount + 1), fVolume);
	}

	public void PlaySoundWithPitch(string strName, float fVolume, float fPitch)
	{
		Play(SoundSource, strName, fVolume, fPitch);
	}

	public void PlaySoundDelayed(string strName, float fVolume, float fDelay)
	{
		StartCoroutine(PlayDelayed(strName, fVolume, fDelay));
	}

	IEnumerator PlayDelayed(string strName, float fVolume, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		PlaySound(strName, fVolume);
	}

	public void Play3DSound(AudioSource pSource)
	{
		if (pSource != null && pSource.clip != null)
			pSource.Play();
	}

	/// <summary>
	/// Plays a music in place of the current one until StopTemporaryMusic.
	/// </summary>
	public void PlayTemporaryMusic(string strName)
	{
		m_pMusicBefore = MusicSource.clip;
		MusicSource.clip = Resources.Load<AudioClip>(strName);
		MusicSource.Play();
	}

	public void StopTemporaryMusic()
	{
		MusicSource.clip = m_pMusicBefore;
		if (m_pMusicBefore != null)
			MusicSource.Play();
		else
			MusicSource.Stop();
	}

	void Play(AudioSource pSource, string strName, float fVolume, float fPitch)
	{
		// A one-shot, so sounds started together all play.
		pSource.pitch = fPitch;
		pSource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + strName), fVolume);
	}
}
