/*
 * Plays one-shot sounds for the game: each sound gets its own GameObject and AudioSource wrapped
 * in an AWrap, kept in a list that UpdateAll walks each frame to apply fades and destroy finished
 * sounds. Init must run before anything reads Instance. Requests are dropped while sound is off in
 * settings, and several world sounds are also skipped when the state machine asks for silence.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One playing clip and the GameObject that carries it; the owner calls Update each frame and
/// Destroy once dead turns true.
/// </summary>
public class AWrap
{
	GameObject go;
	AudioSource source;
	
	public bool dead;
	public bool fadeAway;
	
	private float volume;
	
	public AWrap( AudioClip clip, Vector3 pos, float _volume = 1, float pitch = 1)
	{
		_volume = Mathf.Clamp01(_volume);
		
		go = new GameObject("Audio: " + clip.name);
		
		// Height is forced to 0, keeping only the world x and z of pos.
		go.transform.position 	= new Vector3(pos.x, 0, pos.z);
		source 					= go.AddComponent<AudioSource>();
		source.clip 			= clip;
		source.volume 			= volume = _volume;
		source.pitch 			= pitch;
		source.loop				= false;
		
		source.Play();
	}

	public AWrap(AudioClip clip, float z, float _volume = 1, float pitch = 1, bool ignoreAL = false)
	{
		_volume = Mathf.Clamp01(_volume);

		go = new GameObject("Audio: " + clip.name);

		go.transform.position 	= new Vector3(0, 0, z);
		source 					= go.AddComponent<AudioSource>();
		source.clip 			= clip;
		source.volume 			= volume = _volume;
		source.pitch 			= pitch;
		source.loop				= false;

		if(ignoreAL)
		{
			// Lets this sound keep playing while AudioListener.pause is set; PlayCountdown passes
			// true.
			source.ignoreListenerPause = true;
		}

		source.Play();
	}
	
	public void Update()
	{
		if(fadeAway)
		{
			// Drops 2 per second, so a sound at volume 1 fades out in half a second.
			source.volume = volume = Mathf.Clamp01( volume - Time.deltaTime * 2);
		}
		
		// A stopped source counts as finished only when the listener is not paused, so sounds
		// halted by a pause are kept for resume; a fully faded sound is finished either way.
		dead = (!source.isPlaying && !AudioListener.pause) || volume == 0;
	}
	
	public void Destroy()
	{
		GameObject.Destroy(go);
	}

}

public class SoundManager : MonoBehaviour
{
	public AudioClip GeneralStep;
	
	public AudioClip CarHonkSmall;
	public AudioClip CarHonkBig;
	public AudioClip CarHonkMedium;
	public AudioClip CarHonkSmaller;
	public AudioClip CarHonkAnnoying;
	
	public AudioClip Pad1;
	public AudioClip Log1;
	
	public AudioClip GUISound;
	public AudioClip PauseCD;
	public AudioClip CoinPickup;
	
	public AudioClip Bear1;
	public AudioClip Chick1;
	
	public AudioClip Chicken1;
	public AudioClip Chicken2;
	
	public AudioClip CowTap1;
	public AudioClip CowTap2;
	
	public AudioClip Cow1;
	
	public AudioClip DeathWater;
	public AudioClip DeathSmash1;
	public AudioClip DeathSmash2;
	public AudioClip DeathWindow1;
	
	public AudioClip Dog1;
	public AudioClip Dog2;
	
	public AudioClip HumanDeath1;
	public AudioClip PenguinTap;
	public AudioClip Penguin1;
	public AudioClip RubberDuck1;
	
	public AudioClip Sheep1;
	public AudioClip Sheep2;
	public AudioClip Sheep3;
	public AudioClip Sheep4;
	public AudioClip Riceball1;

	public AudioClip Sheep1_3D;
	public AudioClip Sheep2_3D;
	public AudioClip Sheep3_3D;
	public AudioClip Sheep4_3D;

	public AudioClip Zombie1;
	public AudioClip Zombie2;
	public AudioClip Zombie3;
	
	public AudioClip ZombieDeathSmash;
	public AudioClip ZombieDeathDrown;
	
	public AudioClip Troll1;
	public AudioClip Troll2;
	public AudioClip Troll3;
	public AudioClip Troll4;
	
	public AudioClip acTrain;
	public AudioClip acTrainRailRoad;
	
	
	public AudioClip GambleStart;
	public AudioClip GambleEnd;
	public AudioClip NewHighScore;
	
	/// <summary>
	/// Landings left before the next bark; starting at 0 lets the first landing bark.
	/// </summary>
	int untilBark = 0;
	float barkedDuration = 0;
	
	float barkDelayMultiplyer = 0;

	public static SoundManager Instance;

	bool killAllRequest = false;
	List<AWrap> aWraps = new List<AWrap>();
	
	
	public void Play( AudioClip clip, float z, float volume = 1, float pitch = 1, bool ignoreAL = false)
	{
		if( ! SettingState.Instance.IsSoundOn() )
		{
			return;
		}

		// Every request is scaled to 80% of the given volume, so 1 plays at 0.8.
		AWrap aWrap = new AWrap(clip, z, volume * 0.8f, pitch, ignoreAL);
		aWraps.Add(aWrap);
	}
	
	public void Play( AudioClip clip, Vector3 pos, float volume = 1, float pitch = 1)
	{
		if( ! SettingState.Instance.IsSoundOn() )
		{
			return;
		}
		aWraps.Add(new AWrap(clip, pos, volume*0.8f, pitch ));
	}		
	
	public void PlayOnLand()
	{
		float z = MainGame.GetPlayerZ();
		
		Player player = MainGame.Instance.player;
		RoadInfo roadI = GenerateLevel.Instance.GetRoadInfo( player.currentPosition.z );
		CHARACTER charType = MainGame.Instance.playerCharacter.GetCurrentType();
		
		// Without road info nothing plays and the bark counter is left untouched.
		if(roadI == null)
		{
			return;
		}
		
		ROADS roadType = roadI.roadType;
		
		float pitch = Random.Range(0.7f, 1.3f);
		
		AudioClip clip2Play = GeneralStep;
		
		if(charType == CHARACTER.PENGUIN)
		{
			clip2Play = PenguinTap;
		}
		
		if(charType == CHARACTER.RICE_BALL)
		{
			clip2Play = Riceball1;
		}
		
		if(roadType == ROADS.GRASS)
		{
			Play( clip2Play, z, 1, pitch);
		}
		
		if(roadType == ROADS.RAILS)
		{
			Play( clip2Play, z, 1, pitch);
		}
		
		if(roadType == ROADS.TRAFFIC)
		{
			Play( clip2Play, z, 1, pitch);
		}
		
		if(roadType == ROADS.WATERLOG)
		{
			Play( Log1, z, 1, pitch);
		}
		
		if(roadType == ROADS.WATERPAD)
		{
			Play( Pad1, z, 1, pitch);
		}
		
		
		// Barks after every 2 to 5 landings (the int form of Random.Range excludes 6), never while
		// the last bark's time is still running; if the count reaches 0 during that time it keeps
		// going negative and the bark comes on the first landing after the time ends.
		if(--untilBark <= 0 && barkedDuration <= 0)
		{
			untilBark = Random.Range(2,6);
			// PlayerBark runs before the division and sets barkDelayMultiplyer to the pitch it
			// used, so a higher pitch shortens the wait: a 1 s clip at pitch 1.2 blocks the next
			// bark for about 0.83 s.
			barkedDuration = PlayerBark() / barkDelayMultiplyer;
		}
	}
	
	public float PlayerBark()
	{
		float z = MainGame.GetPlayerZ();
		
		CHARACTER charType = MainGame.Instance.playerCharacter.GetCurrentType();
		
		// This pitch is consumed by the next PlayPossible call that plays a clip, which resets it
		// to 1; for characters with no bark clips it stays set and the next such call elsewhere
		// uses it.
		pitchPlayPossible = Random.Range(0.8f, 1.2f);
		
		barkDelayMultiplyer = pitchPlayPossible;
		
		if(charType == CHARACTER.CHICK)
		{
			return PlayPossible(z, Chick1);
		}
		
		if(charType == CHARACTER.PENGUIN)
		{
			return PlayPossible(z, Penguin1);
		}
		
		if(charType == CHARACTER.SHEEP_BLACK || charType == CHARACTER.SHEEP_WHITE)
		{
			return PlayPossible(z, Sheep1, Sheep2, Sheep3, Sheep4);
		}
		
		if(charType == CHARACTER.CHICKEN_WHITE || charType == CHARACTER.CHICKEN_BLACK)
		{
			return PlayPossible(z, Chicken1, Chicken2);
		}
		
		if(charType == CHARACTER.DOG_BLACK || charType == CHARACTER.DOG_BROWN)
		{
			return PlayPossible(z, Dog1, Dog2);
		}
		
		if(charType == CHARACTER.BEAR_BROWN || charType == CHARACTER.BEAR_BLACK || charType == CHARACTER.BEAR_WHITE)
		{
			return PlayPossible(z, Bear1);
		}
		
		if(charType == CHARACTER.COW_BROWN || charType == CHARACTER.COW_WHITE)
		{
			return PlayPossible(z,Cow1);
		}
		
		if(charType == CHARACTER.HUMAN)
		{
			return PlayPossible(z, new AudioClip[0]);
		}
		
		if(charType == CHARACTER.ZOMBIE)
		{
			return PlayPossible(z, Zombie1, Zombie2, Zombie3);
		}
		
		if(charType == CHARACTER.RUBBER_DUCK)
		{
			return PlayPossible(z, RubberDuck1);
		}
		
		if(charType == CHARACTER.TROLL)
		{
			return PlayPossible(z, Troll1, Troll2, Troll3, Troll4);
		}
		
		return 0;
	}
	
	
	float volumePlayPossible = 1;
	float pitchPlayPossible = 1;
	/// <summary>
	/// Plays one clip chosen at random with the pending volume and pitch, resets both to 1, and
	/// returns the clip's length in seconds; an empty list plays nothing and returns 0.
	/// </summary>
	float PlayPossible(float z, params AudioClip[] clips)
	{
		if(clips == null || clips.Length == 0)
		{
			return 0;
		}
		
		int clipI = Random.Range(0, clips.Length);
		
		Play(clips[clipI],z, volumePlayPossible, pitchPlayPossible );

		pitchPlayPossible = 1;
		volumePlayPossible = 1;
		
		return clips[clipI].length;
	}
	
	float PlayPossible(Vector3 pos, params AudioClip[] clips)
	{
		if(clips == null || clips.Length == 0)
		{
			return 0;
		}
		
		int clipI = Random.Range(0, clips.Length);
		
		Play(clips[clipI],pos, volumePlayPossible, pitchPlayPossible );
		
		pitchPlayPossible = 1;
		volumePlayPossible = 1;
		
		return clips[clipI].length;
	}
	
	
	public void PlayOnDead(DEAD _deadType)
	{
		CHARACTER charType = MainGame.Instance.playerCharacter.GetCurrentType();
		float z = MainGame.GetPlayerZ();

		if(_deadType == DEAD.WATER)
		{
			Play( DeathWater, z );
		}
		
		if(_deadType == DEAD.SMASH)
		{
			PlayPossible(z, DeathSmash1, DeathSmash2);
		}
		
		if(_deadType == DEAD.WINDOW)
		{
			Play(DeathWindow1, z);
		}

		if(_deadType == DEAD.EAGLE)
		{
			Play(DeathSmash1, z);
		}
		
		// Zombies get an extra sound on top of the death sound above; eagle deaths add none.
		if(charType == CHARACTER.ZOMBIE)
		{
			if(_deadType == DEAD.SMASH || _deadType == DEAD.WINDOW)
			{
				PlayPossible(z,ZombieDeathSmash);
			}
			
			if(_deadType == DEAD.WATER)
			{
				PlayPossible(z,ZombieDeathDrown);
			}
		}
	}
	
	public void PlayTrain( bool _warning, int _z )
	{
		if (StateMachine.WantSilience ())
		{
			return;
		}

		if(_warning)
		{
			Play( acTrainRailRoad, _z, 0.8f );
		}
		else
		{
			Play( acTrain, _z, 0.8f );
		}
	}
	
	public void PlayCarHonk(float z, CARS _type)
	{
		if (StateMachine.WantSilience ())
		{
			return;
		}

		// The branches depend on CARS order; RAILS matches none and stays silent, and logs pass an
		// empty list, which also plays nothing.
		if(_type >= CARS.Car1 && _type <= CARS.Car4)
		{
			PlayPossible(z, CarHonkSmall, CarHonkSmaller, CarHonkMedium, CarHonkAnnoying);
		}
		else if(_type >= CARS.Car5 && _type <= CARS.Car7)
		{
			PlayPossible(z, CarHonkMedium, CarHonkAnnoying, CarHonkBig);
		}
		else if(_type >= CARS.LOG1 && _type <= CARS.LOG3)
		{
			PlayPossible(z, new AudioClip[0]);
		}
	}

	public float PlayGamble( bool start )
	{
		AudioClip clip = start ? GambleStart : GambleEnd; 
		Play(clip, 0);
		return clip.length;
	}
	
	public void PlayGUI()
	{
		Play(GUISound, 0, 1, 1, false);
	}
	
	public void PlayCollectRuby()
	{
		Play(CoinPickup, 0, 1, 1, false);
	}
	
	public void PlayNewHighScore()
	{
		Play(NewHighScore, 0);
	}
	
	public void SheepBahh(Vector3 pos)
	{
		if (StateMachine.WantSilience ())
		{
			return;
		}

		PlayPossible(pos, Sheep1_3D, Sheep2_3D, Sheep3_3D, Sheep4_3D );
	}

	public void PlayCountdown()
	{
		Play(PauseCD,0,1,1,true);
	}
	
	public void Init()
	{
		Instance = this;
	}
	
	public void KillAllRequest()
	{
		killAllRequest = true;
	}
	
	/// <summary>
	/// Fades rather than stops: each listed sound ramps to silence over up to half a second before
	/// UpdateAll destroys it.
	/// </summary>
	public void KillAll()
	{
		killAllRequest = false;
		
		for(int i = 0; i < aWraps.Count; i++)
		{
			aWraps[i].fadeAway = true;
		}
	}
	
	/// <summary>
	/// Must be called once per frame from outside, since this component has no Update of its own;
	/// KillAllRequest only takes effect here.
	/// </summary>
	public void UpdateAll()
	{
		// Counts down to just below zero and then stops, which PlayOnLand reads as free to bark.
		if(barkedDuration >= 0)
		{
			barkedDuration -= Time.deltaTime;
		}
		
		if(killAllRequest)
		{
			KillAll();
		}
		
		for(int i = 0; i < aWraps.Count; i++)
		{
			aWraps[i].Update();
			
			if( aWraps[i].dead )
			{
				aWraps[i].Destroy();
				aWraps.RemoveAt(i --);
			}
		}
	}

	public void Pause()
	{
		// Pauses all sources except those with ignoreListenerPause; AWrap keeps the paused sounds
		// alive until Resume.
		AudioListener.pause = true;
	}

	public void Resume()
	{
		AudioListener.pause = false;
	}
}
