using UnityEngine;

/// <summary>
/// Handle of a sound given out by SoundsMgr. While it plays it holds its player (source); while it
/// waits it holds its queue entry (queue); once finished or stopped it holds neither.
/// </summary>
public class CSound
{
	protected string				fileName;
	protected SoundsMgr.CSource		source;
	protected SoundsMgr.CQueue		queue;

	public string getFileName()
	{
		return fileName;
	}

	//! остановить и освободить плеер или место в очереди
	public void stop()
	{
		SoundsMgr._freeSound(this);
	}

	//! пауза; плеер остаётся за звуком, в очереди время ожидания не идёт
	public void pause()
	{
		if (source != null)
		{
			source.audioSource.Pause();
			source.paused = true;
		}
		else if (queue != null)
		{
			queue.paused = true;
		}
	}

	//!
	public void resume()
	{
		if (source != null)
		{
			if (source.paused)
			{
				source.paused = false;
				source.audioSource.Play();
			}
		}
		else if (queue != null)
		{
			queue.paused = false;
		}
	}

	/// <summary>
	/// True while the sound plays, is paused on its player or waits in the queue.
	/// </summary>
	public bool isPlaying()
	{
		if (source != null)
		{
			return source.paused || source.audioSource.isPlaying;
		}
		return queue != null;
	}
}
