/*
 * Forwards two float levels to the mixer's exposed sfxVol and musicVol parameters using
 * AudioMixer.SetFloat.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MixLevels : MonoBehaviour
{
	public AudioMixer masterMixer;

	public void SetSfxLvl(float sfxLvl)
	{
		masterMixer.SetFloat("sfxVol", sfxLvl);
	}

	public void SetMusicLvl(float musicLvl)
	{
		masterMixer.SetFloat("musicVol", musicLvl);
	}
}
