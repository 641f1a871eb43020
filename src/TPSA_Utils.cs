using UnityEngine;

public static class TPSA_Utils
{
	/// <summary>
	/// One-shot sound object at the position; it removes itself when the clip ends.
	/// </summary>
	public static void PlaySoundAtPosition(AudioClip clip, Vector3 position, float volume, Transform parent, float range)
	{
		if(clip == null)
			return;

		GameObject go = new GameObject("Sound");
		go.transform.position = position;
		if(parent != null)
			go.transform.SetParent(parent);

		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.maxDistance = range;
		source.Play();
		Object.Destroy(go, clip.length);
	}
}
