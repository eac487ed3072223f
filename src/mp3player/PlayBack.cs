/*
 * Plays one media file at a time through DirectX AudioVideoPlayback. It opens the file as video
 * when it can and otherwise as audio only. Setting FileName disposes the previous objects and
 * loads the new file. After that, playback, volume and position all go through one audio object,
 * which for a video file is the video's own audio track. Positions are exposed as ticks of
 * 10,000,000 per second, while DirectX uses double seconds.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.AudioVideoPlayback;

namespace MP3Player
{
	//Enum for the state of the playing engine
	public enum PlayState
	{
		Stopped,
		Paused,
		Running,
		NoData
	}

	internal class PlayBack : IDisposable
	{
		//Variables
		private const long DoubleToTicks = 10000000;

		/// <summary>
		/// Null means nothing is loaded, which State reports as NoData and which Play and Pause
		/// reject with AudioVideoException.
		/// </summary>
		Audio _audio = null;
		Video _video = null;
		Control _videoWnd = null;
		string _fileName = null;
		int _volume;
        bool disposed = false;
		
		public PlayBack(Control videoWnd)
		{
			//Save parameters
			_videoWnd = videoWnd;
		}

		public PlayBack(string fileName, Control videoWnd)
		{
			//Save parameters
			_videoWnd = videoWnd;
			//Set up media
			FileName = fileName;
		}

		public string FileName
		{
			get
			{
				return _fileName;
			}
			set 
			{ 
				_fileName = value; 

				//Clean up before setting up new values
				if (_video != null) 
					_video.Dispose();
				_video = null;

				if (_audio != null) 
					_audio.Dispose();
				_audio = null;

				// An empty name leaves both objects null, so the player reports NoData.
				if (_fileName == "")
					return;
				
				//Try initializing as the video object
				try
				{
					_video = new Video(_fileName);
					_video.Owner = _videoWnd;
					_audio = _video.Audio;
				}
				catch (DirectXException) //File has no video
				{
					// Opening as video failed, so the file is retried as sound only. If that also
					// fails, the exception propagates with both objects null but _fileName already
					// holding the new name.
					try
					{
						_video = null;
						_audio = new Audio(_fileName);
					}
					catch (DirectXException) //File can not be played as sound
					{
						_audio = null;
						throw;
					}
				}
			}
		}

		public PlayState State
		{
			get 
			{
				if (_audio == null)
					return PlayState.NoData;

				// The DirectX state value is cast onto PlayState by its number.
				return (PlayState) _audio.State;
			}
		}

		public int Volume
		{
			set
			{
				_volume = value;
				if (_audio != null) 
					_audio.Volume = _volume;
			}
			get
			{
				return _volume;
			}
		}

		public void Play()
		{
			if (_audio == null) 
				throw new AudioVideoException();
			_audio.Play();
		}

		public void Stop()
		{
			if (_audio != null) 
				_audio.Stop();
		}

		public void Pause()
		{
			if (_audio == null) 
				throw new AudioVideoException();
			_audio.Pause();
		}

		public long CurrentPosition
		{
			get
			{
				if (_audio == null)
					return 0;
				// The cast truncates the seconds before multiplying, so 2.7 seconds gives 2 *
				// 10000000 = 20000000 ticks, and the result is capped at Duration.
				var pos = (long) _audio.CurrentPosition * DoubleToTicks;
				return pos > Duration ? Duration : pos;
			}
			set
			{
				if (_audio == null) 
					throw new AudioVideoException();
				// Ticks are converted back to double seconds for DirectX, and a position past the
				// media's duration is rejected.
				if (((double) value / DoubleToTicks) > _audio.Duration) 
					throw new ArgumentException("Position must be >= 0 and <= Duration");
				_audio.CurrentPosition = ((double) value / DoubleToTicks);
			}
		}

		public Int64 Duration
		{
			get
			{
				if (_audio == null)
					return 0;

				// Seconds are truncated to an int before scaling, so a 183.6 second file reports
				// 183 * 10000000 = 1830000000 ticks.
				return (int) _audio.Duration * DoubleToTicks;
			}
		}
		
		public bool HasVideo
		{
			get 
			{
				return (_video != null);
			}
		}

		/// <summary>
		/// DirectX objects are released only when called from Dispose, not from the finalizer, and
		/// the flag makes repeated calls do nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{    
			if (!this.disposed)
			{
				if (disposing)
				{
					if (_audio != null)
						_audio.Dispose();
					if (_video != null)
						_video.Dispose();
				}
				this.disposed = true;         
			}
		}
	
		~PlayBack()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public class AudioVideoException : InvalidOperationException
	{
		public AudioVideoException()
			: base("There is no valid audio/video file loaded.")
		{
		}

		public AudioVideoException(string message)
			: base(message)
		{
		}
	}
}
