/*
 * Plays sounds through a fixed pool of five AudioSource slots and a timed waiting list. Each
 * request becomes a CSoundEx handle that is linked to at most one CSource slot or one CQueue entry
 * at a time, and modeSource, modeQueue and free keep the links on both sides matching. playSoundEx
 * either tries playSoundNow at once or queues the handle, and process counts queued entries down
 * and retries them. init must run before any static method, since it builds the pool and the list.
 */
using UnityEngine;
using System.Collections;


public class SoundsMgr : IAutoCalled
{
	/// <summary>
	/// One pooled player slot; sound is the handle currently linked to it, or null when no tracked
	/// sound holds it.
	/// </summary>
	public class CSource
	{
		public CObject2D	obj;
		public AudioSource	audioSource;
		public CSoundEx		sound;
		public bool 		paused;
	}
	
	/// <summary>
	/// A waiting entry whose leftTime counts down in seconds; the sound is retried when it reaches
	/// zero, and a paused entry does not count down.
	/// </summary>
	public class CQueue
	{
		public float		leftTime;
		public CSoundEx		sound;
		public bool 		paused;
	}
	
	public class CSoundEx : CSound
	{
		private float 			playTime;
		private bool			looped;
		private bool			locate;
		private Vector2			locPosite;
		
		/// <summary>
		/// playTime starts at -1 so a sound without a player never counts as a recent copy:
		/// Time.time minus -1 is at least 1, well above MIN_PLAY_TIME.
		/// </summary>
		public CSoundEx(string _fileName, bool _looped, bool _locate, Vector2 _locPosite)
		{
			fileName = _fileName;
			looped = _looped;
			locate = _locate;
			locPosite = _locPosite;
			
			playTime = -1f;
		}
		
		
		/// <summary>
		/// Links the handle to a player in both directions, drops any queue entry's link back to
		/// it, and stamps Time.time so playSoundNow can tell how long it has been playing.
		/// </summary>
		public void modeSource(CSource _source)
		{
			source = _source;
			source.sound = this;
			
			if (queue != null) {
				queue.sound = null;
				queue = null;
			}
			
			playTime = Time.time;
		}
		
		/// <summary>
		/// Mirrors modeSource: the handle now belongs to the queue entry, any slot link is cleared,
		/// and playTime returns to -1.
		/// </summary>
		public void modeQueue(CQueue _queue)
		{
			queue = _queue;
			queue.sound = this;
			
			if (source != null) {
				source.sound = null;
				source = null;
			}
			
			playTime = -1f;
		}
		
		/// <summary>
		/// Only unlinks the handle; it does not stop the AudioSource, so callers stop it or clear
		/// its clip themselves.
		/// </summary>
		public void free()
		{
			if (source != null) {
				source.sound = null;
				source = null;
			} else if (queue != null) {
				queue.sound = null;
				queue = null;
			}
		}
		
		
		public bool isLocate()
		{
			return locate;
		}
		
		public bool isLooped()
		{
			return looped;
		}
		
		public Vector2 getLocPosite()
		{
			return locPosite;
		}
		
		public float getPlayTime()
		{
			return playTime;
		}
	}
	
	/// <summary>
	/// FAIL drops the sound, LATER keeps it or puts it in the queue for another try, and SUCCESS
	/// means it now holds a player.
	/// </summary>
	private enum E_RESULT
	{
		FAIL = 0,
		LATER = 1,
		SUCCESS = 2,
	}
	
	
	/// <summary>
	/// Pool size, retry delay in seconds after LATER, and the minimum age in seconds a same-file
	/// copy needs before another one-shot of that file may start.
	/// </summary>
	private const int	MAX_SOURCES = 5;
	private const float WAIT_TIME = 1.0f;
	private const float MIN_PLAY_TIME = 0.1f;

	private static CSource[] sources;
	private static bool      enable;
	private static ArrayList queues;
	private static float 	 minDistance;
	private static float 	 maxDistance;
	
	
	/// <summary>
	/// The default range comes from the screen: for 1280 by 720, minDistance is 1280 and
	/// maxDistance 2560. Each slot gets its own object with an AudioSource and no Doppler shift.
	/// </summary>
	public void init()
	{
		minDistance = Mathf.Max(RenderMgr.getWidth(), RenderMgr.getHeight());
		maxDistance = Mathf.Max(RenderMgr.getWidth(), RenderMgr.getHeight()) * 2;
		
		sources = new CSource[MAX_SOURCES];
		for (int ii=0; ii<sources.Length; ii++) {
			sources[ii] = new CSource();
			sources[ii].obj = new CObject2D();
			sources[ii].obj.enableGameObject();
			sources[ii].obj.enableAudioSource();
			sources[ii].obj.debugName = "AudioSource_#" + ii;
			
			sources[ii].audioSource = sources[ii].obj.getAudioSource();
			sources[ii].sound = null;
			sources[ii].paused = false;
			sources[ii].audioSource.minDistance = minDistance;
			sources[ii].audioSource.maxDistance = maxDistance;
			sources[ii].audioSource.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
			sources[ii].audioSource.audio.dopplerLevel = 0;
		}
		enable = true;
		
		queues = new ArrayList();
		
		ProcessMgr.regProc(this);
	}
	
	
	/// <summary>
	/// Only slots holding located sounds take the new range now; non-located sounds keep the
	/// screen-based range addSoundToSource gives them.
	/// </summary>
	public static void setDistances(float minDist, float maxDist)
	{
		minDistance = minDist;
		maxDistance = maxDist;
		
		for (int ii=0; ii<sources.Length; ii++) {
			if (sources[ii].sound != null && sources[ii].sound.isLocate()) {
				sources[ii].audioSource.minDistance = minDistance;
				sources[ii].audioSource.maxDistance = maxDistance;
			}
		}
	}
	
	
	public static CSound loopSound(string fileName, Vector2 locPosite)
	{
		return playSoundEx(fileName, true, 0, true, locPosite);
	}
	
	public static CSound loopSound(string fileName, Vector2 locPosite, float pauseTime)
	{
		return playSoundEx(fileName, true, pauseTime, true, locPosite);
	}
	
	public static CSound playSound(string fileName)
	{
		return playSoundEx(fileName, false, 0, false, Vector2.zero);
	}
	
	public static CSound playSound(string fileName, Vector2 locPosite)
	{
		return playSoundEx(fileName, false, 0, true, locPosite);
	}
	
	public static CSound playSound(string fileName, Vector2 locPosite, float pauseTime)
	{
		return playSoundEx(fileName, false, pauseTime, true, locPosite);
	}
	
	/// <summary>
	/// With pauseTime above zero the sound is only queued and tried after that delay. Otherwise it
	/// is tried now: LATER queues it for WAIT_TIME and still returns the handle, while FAIL returns
	/// null.
	/// </summary>
	public static CSound playSoundEx(string fileName, bool looped, float pauseTime, bool locate, Vector2 locPosite)
	{
		CSoundEx sound = new CSoundEx(fileName, looped, locate, locPosite);
		
		if (pauseTime <= 0) {
			
			E_RESULT result = playSoundNow(sound);
			if (result == E_RESULT.LATER) {
				addSoundToQueue(sound, WAIT_TIME);
				return sound;
				
			} else if (result == E_RESULT.SUCCESS) {
				return sound;
			}
			
			return null;
		}
		
		addSoundToQueue(sound, pauseTime);
		
		return sound;
	}
	
	
	/// <summary>
	/// Searches the queue first and stops at the first match; only if no entry holds the handle
	/// does it search the slots, stopping the match and clearing its clip so playSoundNow sees the
	/// slot as free.
	/// </summary>
	public static void _freeSound(CSound sound)
	{
		bool found = false;
		for (int ii=0; ii<queues.Count; ii++) {
			
			CQueue q = (CQueue)queues[ii];
			if (q.sound == sound) {
				q.sound.free();
				queues.RemoveAt(ii);
				found = true;
				break;
			}
		}
		if (found) {
			return;
		}
		
		for (int ii=0; ii<sources.Length; ii++) {
			if (sources[ii].sound == sound) {
				sources[ii].sound.free();
				sources[ii].paused = false;
				
				if (sources[ii].audioSource.clip != null) {
					sources[ii].audioSource.Stop();
					sources[ii].audioSource.clip = null;
				}
				break;
			}
		}
	}
	
	
	/// <summary>
	/// Only slots whose AudioSource is playing are stopped and freed, while every queued handle is
	/// freed before the list is emptied.
	/// </summary>
	public static void stopAllSounds()
	{
		for (int ii=0; ii<sources.Length; ii++) {
			if (sources[ii].audioSource.isPlaying) {
				sources[ii].audioSource.Stop();
				sources[ii].audioSource.clip = null;
				
				if (sources[ii].sound != null) {
					sources[ii].sound.free();
				}
			}
		}
		
		for (int ii=0; ii<queues.Count; ii++) {
			if (((CQueue)queues[ii]).sound != null) {
				((CQueue)queues[ii]).sound.free();
			}
		}
		queues.Clear();
	}
	
	
	public static bool isEnabled()
	{
		return enable;
	}
	
	public static void setEnable(bool _enable)
	{
		enable = _enable;
		
		if (!enable) {
			stopAllSounds();
		}
	}
	
	
	/// <summary>
	/// LATER adds one second, so a blocked sound is retried about once a second. SUCCESS removes
	/// the entry, which modeSource has already unlinked, and FAIL also frees the handle. ii steps
	/// back because RemoveAt shifts later entries down.
	/// </summary>
	public void process()
	{
		for (int ii=0; ii<queues.Count; ii++) {
			
			CQueue q = (CQueue)queues[ii];
			if (!q.paused) {
				q.leftTime -= Time.deltaTime;
				if (q.leftTime <= 0) {
					
					E_RESULT result = playSoundNow(q.sound);
					if (result == E_RESULT.LATER) {
						q.leftTime ++;
						
					} else {
						if (result == E_RESULT.FAIL) {
							q.sound.free();
						}
						queues.RemoveAt(ii);
						ii--;
					}
				}
			}
		}
	}
	
	
	private static E_RESULT playSoundNow(CSoundEx sound)
	{
		if (!enable) {
			return E_RESULT.FAIL;
		}
		
		CSource spaceSource = null;
		CSource spaceOnlyLooped = null;
		
		for (int ii=0; ii<sources.Length; ii++) {
			// A slot whose clip has finished and is not paused is reclaimed here, so finished
			// sounds give up their slot only when the next play attempt runs.
			if (sources[ii].audioSource.clip != null
					&& !sources[ii].audioSource.isPlaying && !sources[ii].paused) {
				sources[ii].audioSource.clip = null;
				if (sources[ii].sound != null) {
					sources[ii].sound.free();
				}
			}
			
			// spaceSource is the first slot without a clip, including slots just reclaimed above.
			if (spaceSource == null && sources[ii].audioSource.clip == null) {
				spaceSource = sources[ii];
			}
		}
		
		bool enableRatePlay = true;
		// A located sound farther from the camera than maxDistance is not started, but this range
		// test runs only when a free slot exists.
		if (spaceSource != null && sound.isLocate()) {
			Vector2 dvPosite = Camera2D.getPosite() - sound.getLocPosite();
			if (dvPosite.magnitude > maxDistance) {
				enableRatePlay = false;
			}
		}
		
		bool enableBigger = true;
		// Every sound checks for a copy of the same file already playing: a loop finds the copy it
		// may replace, a one-shot is not started while a copy has played under MIN_PLAY_TIME.
		for (int ii=0; ii<sources.Length; ii++) {
			if (sources[ii].sound != null && sources[ii].sound.getFileName() == sound.getFileName()
							&& !sources[ii].paused) {
				if (sources[ii].sound.isLooped()) {
					spaceOnlyLooped = sources[ii];
				}
				
				// playTime holds Time.time from when the sound got its player.
				if (enableBigger && Time.time - sources[ii].sound.getPlayTime() < MIN_PLAY_TIME) {
					enableBigger = false;
				}
			}
		}
		
		// A loop never runs twice for the same file: the existing copy keeps its player unless the
		// new one wins, and the one left out waits in the queue.
		if (sound.isLooped()) {
			
			if (enableRatePlay) {
				
				if (spaceOnlyLooped != null) {
					
					if (sound.isLocate()) {
						
						// The new located loop takes over only if it is nearer the camera: an old
						// copy 300 units away loses to a new one 100 units away.
						Vector2 d1 = spaceOnlyLooped.sound.getLocPosite() - Camera2D.getPosite();
						Vector2 d2 = sound.getLocPosite() - Camera2D.getPosite();
						
						if (d1.magnitude > d2.magnitude) {
							
							spaceOnlyLooped.audioSource.Stop();
							spaceOnlyLooped.audioSource.clip = null;
							// The old handle is queued before addSoundToSource because modeQueue
							// clears the slot's sound field; doing it afterwards would unlink the
							// new sound from the slot.
							addSoundToQueue(spaceOnlyLooped.sound, WAIT_TIME);
							
							if (addSoundToSource(sound, spaceOnlyLooped)) {
								return E_RESULT.SUCCESS;
							} else {
								return E_RESULT.FAIL;
							}
						} else {
							return E_RESULT.LATER;
						}
						
					} else {
						// A non-located loop replaces only a non-located copy and never displaces
						// a positioned one.
						if (!spaceOnlyLooped.sound.isLocate()) {
							
							spaceOnlyLooped.audioSource.Stop();
							spaceOnlyLooped.audioSource.clip = null;
							addSoundToQueue(spaceOnlyLooped.sound, WAIT_TIME);
							
							if (addSoundToSource(sound, spaceOnlyLooped)) {
								return E_RESULT.SUCCESS;
							} else {
								return E_RESULT.FAIL;
							}
							
						} else {
							return E_RESULT.LATER;
						}
					}
					
				} else {
					if (spaceSource != null) {
						if (addSoundToSource(sound, spaceSource)) {
							return E_RESULT.SUCCESS;
						} else {
							return E_RESULT.FAIL;
						}
					} else {
						return E_RESULT.LATER;
					}
				}
				
			} else {
				return E_RESULT.LATER;
			}
		} else {
			
			// A one-shot is never queued from here: with no free slot, a copy under MIN_PLAY_TIME
			// old, or out of range, it falls through to FAIL.
			if (spaceSource != null && enableBigger) {
				if (enableRatePlay) {
					if (addSoundToSource(sound, spaceSource)) {
						return E_RESULT.SUCCESS;
					} else {
						return E_RESULT.FAIL;
					}
				}
			}
		}
		
		return E_RESULT.FAIL;
	}
	
	
	private static void addSoundToQueue(CSoundEx sound, float leftTime)
	{
		CQueue queue = new CQueue();
		
		queue.leftTime = leftTime;
		queue.sound = sound;
		queue.paused = false;
		
		sound.modeQueue(queue);
		
		queues.Add(queue);
	}
	
	
	private static bool addSoundToSource(CSoundEx sound, CSource source)
	{
		// If the resource has no audio clip, the slot stays empty and false is returned, which
		// callers turn into FAIL.
		source.audioSource.clip = ResourcesMgr.getResource(sound.getFileName()).audio;
		
		if (source.audioSource.clip != null) {
			
			if (sound.isLocate()) {
				source.obj.setPosite(sound.getLocPosite());
				source.audioSource.minDistance = minDistance;
				source.audioSource.maxDistance = maxDistance;
				
			} else {
				// A non-located sound is placed at the camera position when it starts and gets the
				// screen-based range, not the one from setDistances.
				source.obj.setPosite(Camera2D.getPosite());
				source.audioSource.minDistance = Mathf.Max(RenderMgr.getWidth(), RenderMgr.getHeight());
				source.audioSource.maxDistance = Mathf.Max(RenderMgr.getWidth(), RenderMgr.getHeight()) * 2;
			}
			
			source.sound = sound;
			source.sound.modeSource(source);
			
			source.audioSource.loop = sound.isLooped();
			source.audioSource.Play();
			
			return true;
		} else {
			return false;
		}
	}
}
