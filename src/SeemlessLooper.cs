/*
 * Builds a continuous loop from two alternating clips: each LAudio plays one clip at a random
 * pitch with short volume ramps, and SeemlessLooper starts the next clip while the newest is in
 * its last fifth, so consecutive plays overlap and crossfade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class LAudio
{
	GameObject go;
	AudioSource source;
	
	float duration;
	float pitch = 1;
	
	public bool dead = false;
	
	public LAudio( AudioClip clip)
	{
		go = new GameObject("Audio: " + clip.name);
		
		source 	= go.AddComponent<AudioSource>();
		source.clip = clip;
		
		source.pitch = pitch = UnityEngine.Random.Range(0.9f, 1.1f);
		
		duration = clip.length;
		
		source.volume = GetVolume();
		source.Play();
	}
	
	public void Update()
	{
		source.volume = GetVolume();
		dead = ! source.isPlaying;
	}
	
	public void Destroy()
	{
		GameObject.Destroy(go);
	}
	
	private float GetVolume()
	{
		if( StateMachine.CurrentGameState == PauseState.Instance )
		{
			return 0;
		}
		
		float emptyPrec = 0.1f;
		float emptyPrecOff = 1 - emptyPrec;
		
		// Ramps over the first and last tenth of the clip; with a 10 s clip, time 0.5 gives ratio
		// 0.05 and volume 0.5, and time 9.5 gives ratio 0.95 and volume 0.5.
		float ratio = source.time/duration;
		
		if( ratio <= emptyPrec)
		{
			return Mathf.Clamp01(ratio/emptyPrec);
		}
		if( ratio >= emptyPrecOff)
		{
			return Mathf.Clamp01(1-(ratio - emptyPrecOff)/emptyPrec);
		}
		
		return 1;
	}
	
	public bool SpawnAnother()
	{
		float emptyPrec = 0.2f;
		float emptyPrecOff = 1 - emptyPrec;
		
		float ratio = source.time/duration;
		
		if( ratio >= emptyPrecOff)
		{
			return true;
		}
		
		return false;
	}
}

	
public class SeemlessLooper : MonoBehaviour 
{
	public AudioClip clip1;
	public AudioClip clip2;
	
	private List<LAudio> lAudios 	= new List<LAudio>();
	
	private bool flip;
	
	void Start () 
	{
		// Starts the first clip during Start rather than waiting for the first Update.
		Update();
	}
	
	// Update is called once per frame
	void Update () 
	{
		for(int i = 0; i < lAudios.Count; i++)
		{
			lAudios[i].Update();
			
			if(lAudios[i].dead)
			{
				lAudios[i].Destroy();
				// Post-decrement keeps the index on the item that shifted into the freed slot.
				lAudios.RemoveAt(i --);
			}
		}

		if(lAudios.Count == 0)
		{
			SpawnAnother();
		}
		else
		{
			if(lAudios[lAudios.Count - 1].SpawnAnother())
			{
				SpawnAnother();
			}
		}
	}
	
	void SpawnAnother()
	{
		flip = ! flip;
		
		lAudios.Add(new LAudio( flip ? clip1 : clip2));
	}
}
