/*
 * Plays game audio through one lazily created object that persists across scenes. Effects share
 * one source through PlayOneShot, and a separate source plays background music. Other tracks each
 * get their own source, tracked by a GUID string. Every clip comes from Resources through one
 * cache, so repeated plays of a path reuse the loaded clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	static AudioManager s_Instance;
	static readonly string[] s_CommonSounds = { "UI/button_common", "UI/RopeSwing", "UI/magic", "UI/shiny" };

	public float bgMusicVolume = 1;

	AudioSource m_EffectSource;
	AudioSource m_BgSource;
	Dictionary<string, AudioClip> m_Clips = new Dictionary<string, AudioClip>();
	Dictionary<string, AudioSource> m_Musics = new Dictionary<string, AudioSource>();

	public static AudioManager Instance
	{
		get
		{
			if (s_Instance == null)
			{
				var go = new GameObject("AudioManager");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<AudioManager>();
				s_Instance.m_EffectSource = go.AddComponent<AudioSource>();
				s_Instance.m_BgSource = go.AddComponent<AudioSource>();
			}
			return s_Instance;
		}
	}

	AudioClip GetClip(string path)
	{
		AudioClip clip;
		// A cached null entry, for a missing or destroyed clip, triggers a fresh load, so a
		// missing path logs its warning again on every call.
		if (!m_Clips.TryGetValue(path, out clip) || clip == null)
		{
			clip = Resources.Load<AudioClip>(path);
			if (clip == null)
				Debug.LogWarning("Sound not found: " + path);
			m_Clips[path] = clip;
		}
		return clip;
	}

	public void LoadCommSound()
	{
		foreach (var path in s_CommonSounds)
			GetClip(path);
	}

	public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
	{
		// A positive delay starts a coroutine that waits, then calls back in with no delay.
		if (delay > 0)
		{
			StartCoroutine(PlaySoundEffectDelayed(path, volume, delay));
			return;
		}
		var clip = GetClip(path);
		if (clip != null)
			m_EffectSource.PlayOneShot(clip, volume);
	}

	IEnumerator PlaySoundEffectDelayed(string path, float volume, float delay)
	{
		yield return new WaitForSeconds(delay);
		PlaySoundEffect(path, volume);
	}

	public string PlayMusic(string path, float volume = 1, bool loop = false, bool replay = false)
	{
		string stopped = null;
		// If a tracked source is already playing this clip, its id is returned and no second copy
		// starts; replay restarts that source. Otherwise the last idle source seen in the loop is
		// kept for reuse.
		foreach (var pair in m_Musics)
		{
			if (pair.Value.isPlaying && pair.Value.clip == GetClip(path))
			{
				if (replay)
					pair.Value.Play();
				return pair.Key;
			}
			if (!pair.Value.isPlaying)
				stopped = pair.Key;
		}
		var clip = GetClip(path);
		if (clip == null)
			return null;
		AudioSource source;
		// A reused source loses its old id, so StopMusicByGUID with that id no longer reaches it;
		// every new start gets a fresh GUID.
		if (stopped != null)
		{
			source = m_Musics[stopped];
			m_Musics.Remove(stopped);
		}
		else
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play();
		var id = Guid.NewGuid().ToString();
		m_Musics[id] = source;
		return id;
	}

	public void StopMusicByPath(string path)
	{
		foreach (var source in m_Musics.Values)
		{
			if (source.clip == GetClip(path))
				source.Stop();
		}
	}

	public void StopMusicByGUID(string id)
	{
		AudioSource source;
		if (id != null && m_Musics.TryGetValue(id, out source))
			source.Stop();
	}

	public void PlayBgMusic(AudioClip clip, bool loop = true)
	{
		m_BgSource.clip = clip;
		m_BgSource.loop = loop;
		m_BgSource.volume = bgMusicVolume;
		m_BgSource.Play();
	}
}
