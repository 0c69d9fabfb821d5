/*
 * Plays one music track at a time through a single AudioSource and moves between tracks with
 * volume fades. The static control methods only set state and the pending file name. process,
 * registered with ProcessMgr by init, does the per-frame work: fading down, swapping clips through
 * ResourcesMgr, fading back up, or easing to volumeLimit. init must run before any other call
 * because they use audioSource, and setEnable(false) stops and unloads the current clip.
 */
using UnityEngine;

public class MusicMgr : IAutoCalled
{
	/// <summary>
	/// Volume change per second, so a full fade from 1 to 0 takes 0.5 s.
	/// </summary>
	const float VOLUME_PER_SECOND = 2.0f;

	// состояние диспетчера
	enum E_STATE
	{
		NONE,
		PLAY,
		SWITCH_DOWN,
		SWITCH_UP,
		/// <summary>
		/// Both VOLUME states ease toward volumeLimit and then return to PLAY.
		/// </summary>
		VOLUME_DOWN,
		VOLUME_UP,
		SILENCE
	}

	// объект
	static CObject2D obj;
	static AudioSource audioSource;
	
	// общие
	static bool enable;
	static string curFileName;
	static string nextFileName;
	static E_STATE state;
	static bool nextLoop;
	static float volumeLimit;

	//---------------------------
	// инициализация диспетчера
	//---------------------------
	public void init()
	{
		obj = new CObject2D();
		obj.enableGameObject();
		obj.enableAudioSource();
		audioSource = obj.getAudioSource();
		audioSource.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
		audioSource.dopplerLevel = 0.0f;
		audioSource.maxDistance = Mathf.Max(RenderMgr.getWidth(), RenderMgr.getHeight()) * 2.0f;
		audioSource.minDistance = Mathf.Max(RenderMgr.getWidth(), RenderMgr.getHeight());
		// Keeps music volume independent of AudioListener.volume.
		audioSource.ignoreListenerVolume = true;
		
		curFileName = string.Empty;
		nextFileName = string.Empty;
		state = E_STATE.NONE;
		ProcessMgr.regProc(this);
		enable = true;
	}


	//-----------
	// управление
	//-----------
	public static void loopMusic(string musicFileName) 
	{ 
		if (enable)
		{
			// Asking for the playing track updates looping and fades it back in if it was fading to
			// silence or to another track, so the same track never restarts.
			if (curFileName != musicFileName)
			{
				// The new name waits in nextFileName until the current volume reaches zero; a
				// further call before then just replaces the pending name.
				state = E_STATE.SWITCH_DOWN;
				nextFileName = musicFileName;
				nextLoop = true;
			}
			else
			{
				audioSource.loop = true;
				if (state == E_STATE.SILENCE || state == E_STATE.SWITCH_DOWN)
					state = E_STATE.SWITCH_UP;
			}
		}
	}
	
	public static void playMusic(string musicFileName) 
	{ 
		if (enable)
		{
			if (curFileName != musicFileName)
			{
				state = E_STATE.SWITCH_DOWN;
				nextFileName = musicFileName;
				nextLoop = false;
			}
			else
			{
				audioSource.loop = false;
				if (state == E_STATE.SILENCE || state == E_STATE.SWITCH_DOWN)
					state = E_STATE.SWITCH_UP;
			}
		}
	}
	
	public static void silenceMusic() 
	{ 
		if (enable && audioSource.clip != null)
			state = E_STATE.SILENCE;
	}
	
	public static void stopMusic() 
	{
		if (audioSource.clip != null)
		{
			audioSource.Stop();
			ResourcesMgr.destroyAudio(audioSource.clip);
			audioSource.clip = null;
		}
		state = E_STATE.NONE;
		curFileName = string.Empty;
	}
	
	//--------------------------
	// обработка диспетчера
	//--------------------------
	public void process()
	{
		if (enable)
		{
			// тишина
			if (state == E_STATE.SILENCE)
			{
				audioSource.volume -= VOLUME_PER_SECOND * Time.deltaTime;
				if (audioSource.volume <= 0.0f)
				{
					// stopMusic sets state to NONE and clears curFileName, so a later request for
					// the same track reloads it.
					stopMusic();
				}
			}
			
			// смена композиции
			else if (state == E_STATE.SWITCH_DOWN)
			{
				// This fade runs even when no clip is loaded, so the first track starts only after
				// the current volume has dropped to zero.
				audioSource.volume -= VOLUME_PER_SECOND * Time.deltaTime;
				if (audioSource.volume <= 0.0f)
				{
					audioSource.volume = 0.0f;
					// curFileName changes before the load, so a failed load leaves it holding the
					// missing name with state NONE.
					curFileName = nextFileName;
					nextFileName = string.Empty;
					
					if (audioSource.clip != null)
						ResourcesMgr.destroyAudio(audioSource.clip);
					audioSource.clip = ResourcesMgr.loadAudio(curFileName);
					
					if (audioSource.clip != null)
					{
						audioSource.loop = nextLoop;
						audioSource.Play();
						state = E_STATE.SWITCH_UP;
					}
					else
					{
						Debugger.addError("Unknown music name '" + curFileName + "'");
						state = E_STATE.NONE;
					}
				}
			}
			
			// проигрывание
			else if (state == E_STATE.SWITCH_UP)
			{
				audioSource.volume += VOLUME_PER_SECOND * Time.deltaTime;
				if (audioSource.volume >= 1.0f)
				{
					audioSource.volume = 1.0f;
					state = E_STATE.PLAY;
				}
			}
			
			// плавное уменьшения звука
			else if (state == E_STATE.VOLUME_DOWN)
			{
				audioSource.volume -= VOLUME_PER_SECOND * Time.deltaTime;
				if (audioSource.volume <= volumeLimit)
				{
					audioSource.volume = volumeLimit;
					state = E_STATE.PLAY;
				}
			}

			// плавное увеличения звука
			else if (state == E_STATE.VOLUME_UP)
			{
				audioSource.volume += VOLUME_PER_SECOND * Time.deltaTime;
				if (audioSource.volume >= volumeLimit)
				{
					audioSource.volume = volumeLimit;
					state = E_STATE.PLAY;
				}
			}
		}
	}
	
	//------------
	// включение
	//------------
	public static bool isEnabled()
	{
		return enable;
	}
	
	public static void setEnable(bool _enable)
	{
		enable = _enable;
		
		if (!enable)
			stopMusic();
	}
	
	//-----------------------
	// уменьшить громкость
	//-----------------------
	public static void volumeDown(float _volumeLimit) 
	{
		if (enable)
		{
			// Easing is accepted only while music is in a playing state; during a switch, silence
			// or NONE it is refused with an error.
			if (state == E_STATE.PLAY || state == E_STATE.VOLUME_UP || state == E_STATE.VOLUME_DOWN)
			{
				volumeLimit = _volumeLimit;
				state = E_STATE.VOLUME_DOWN;
			}
			else
				Debugger.addError("Can't down volume without music");
		}
	}
	
	//-----------------------
	// увеличить громкость
	//-----------------------
	public static void volumeUp(float _volumeLimit) 
	{
		if (enable)
		{
			if (state == E_STATE.PLAY || state == E_STATE.VOLUME_UP || state == E_STATE.VOLUME_DOWN)
			{
				volumeLimit = _volumeLimit;
				state = E_STATE.VOLUME_UP;
			}
			else
				Debugger.addError("Can't up volume without music");
		}
	}
	
	public static bool isPlaying() { return state == E_STATE.PLAY || state == E_STATE.VOLUME_UP || state == E_STATE.VOLUME_DOWN; }
}
