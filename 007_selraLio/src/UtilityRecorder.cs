/*
 * Records one display, or a still image scaled to that display's size, into a temporary AVI with
 * an MPEG-4 video stream at 24 frames per second. When an input device index is given, it also
 * records a mono 16-bit 44.1 kHz audio stream. Recording starts in the constructor on a background
 * thread and stops in Dispose. Dispose closes the AVI, converts it with FFmpeg to an mp4 at
 * FinalFileName and deletes the temporary file. With audio, the screen thread and the audio
 * callback hand off through two AutoResetEvents so frames and audio blocks alternate, while
 * stopThread releases both.
 */
using _selraLio.Interfaces;
using _selraLio.Objects;
using NAudio.Wave;
using Newtonsoft.Json;
using NReco.VideoConverter;
using SharpAvi;
using SharpAvi.Codecs;
using SharpAvi.Output;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Speech;
using _selraLio.General;

namespace _selraLio
{
	public class UtilityRecorder : IDisposable
	{
		private readonly IZWorkLayout velraVexLayout;

		private readonly VelraVexSession Instance;

		private readonly AviWriter writer;

		private readonly IAviVideoStream videoStream;

		private readonly IAviAudioStream audioStream;

		private readonly WaveInEvent audioSource;

		private readonly Thread screenThread;

		/// <summary>
		/// Set by Dispose to end the recording loop and release any thread or callback waiting on
		/// the hand-off events.
		/// </summary>
		private readonly ManualResetEvent stopThread = new ManualResetEvent(false);

		/// <summary>
		/// Signalled once the previous frame has been written; the audio callback waits on it
		/// before writing a block.
		/// </summary>
		private readonly AutoResetEvent videoFrameWritten = new AutoResetEvent(false);

		/// <summary>
		/// Signalled once an audio block is written; the screen thread waits on it before writing a
		/// frame.
		/// </summary>
		private readonly AutoResetEvent audioBlockWritten = new AutoResetEvent(false);

		/// <summary>
		/// The cursor image is taken once at construction, so later changes of cursor shape do not
		/// appear in the recording.
		/// </summary>
		private readonly Bitmap cursorBmp;

		private readonly Rectangle displayBounds = default(Rectangle);

		private readonly string tempFileName;

		public string FinalFileName { get; private set; }

		private readonly bool isStaticImage = false;

		private readonly string screenShotImageFileName;

		public UtilityRecorder(IZWorkLayout velraVexLayout, string fileName, int DisplayID, VelraVexSession instance, int audioIndex = -1, string screenShotImage = null)
		{
			this.velraVexLayout = velraVexLayout;
			Instance = instance;
			cursorBmp = GetCursorBitmap();
			if (!string.IsNullOrEmpty(screenShotImage))
			{
				isStaticImage = true;
				screenShotImageFileName = screenShotImage;
			}
			displayBounds = MonitorTools.GetDisplayBounds(DisplayID);
			// A zero width is treated as an unknown display ID.
			if (displayBounds.Width == 0)
			{
				throw new Exception($"Geen beschikbaar scherm aangegeven: {DisplayID}.");
			}
			string theDir = string.Empty;
			if (fileName == "clipboard")
			{
				// "clipboard" and a path ending in a backslash both get a yyMMddHHmmss-stamped
				// file name, so each recording gets its own file.
				fileName = $"{Instance.ClipboardMap}\\video{DateTime.Now:yyMMddHHmmss}.mp4";
			}
			else if (fileName.EndsWith("\\"))
			{
				fileName = $"{fileName}video{DateTime.Now:yyMMddHHmmss}.mp4";
			}
			theDir = Path.GetFileName(fileName);
			// Only the file-name part is cleaned, with each invalid file-name character replaced
			// by '_'. The directory is kept as given.
			theDir = Path.GetInvalidFileNameChars().Aggregate(theDir, (string current, char c) => current.Replace(c, '_'));
			theDir = Path.Combine(Path.GetDirectoryName(fileName), theDir);
			FinalFileName = theDir;
			// Recording goes to a temp file first because the AVI must be closed before FFmpeg
			// converts it to the final name.
			tempFileName = Path.GetTempFileName();

			writer = new AviWriter(tempFileName)
			{
				FramesPerSecond = 24,
				EmitIndex1 = true
			};

			videoStream = EncodingStreamFactory.AddMpeg4VcmVideoStream(writer, displayBounds.Width, displayBounds.Height, 24, 0, 70);
			videoStream.Name = "Screencast";

			if (audioIndex >= 0)
			{
				WaveFormat waveFormat = new WaveFormat(44100, 16, 1);
				audioStream = writer.AddAudioStream(1, 44100, 16);
				audioStream.Name = "Voice";
				// The buffer length is ceil(1000 / 24) = 42 ms, about one frame interval, so
				// roughly one audio block arrives per video frame for the lockstep hand-off.
				audioSource = new WaveInEvent
				{
					DeviceNumber = audioIndex,
					WaveFormat = waveFormat,
					BufferMilliseconds = (int)Math.Ceiling(1000m / writer.FramesPerSecond),
					NumberOfBuffers = 3
				};
				audioSource.DataAvailable += AudioSource_DataAvailable;
			}

			screenThread = new Thread(RecordScreen)
			{
				Name = typeof(UtilityRecorder).Name + ".RecordScreen",
				IsBackground = true,
			};
			if (audioSource != null)
			{
				// Pre-setting videoFrameWritten lets the first audio block be written before any
				// frame exists. Resetting audioBlockWritten makes the first frame wait for that
				// block.
				videoFrameWritten.Set();
				audioBlockWritten.Reset();
				audioSource.StartRecording();
			}
			screenThread.Start();
		}


		private void AudioSource_DataAvailable(object sender, WaveInEventArgs e)
		{
			int waitResult = WaitHandle.WaitAny(new WaitHandle[]
			{
			videoFrameWritten,
			stopThread
			});
			// Result 0 means a frame was written. If stopThread fired instead, the block is
			// dropped.
			if (waitResult == 0)
			{
				audioStream.WriteBlock(e.Buffer, 0, e.BytesRecorded);
				audioBlockWritten.Set();
			}
		}

		public void Dispose()
		{
			// Stop is signalled before joining so a thread blocked in WaitAny wakes up. The AVI is
			// closed only after the thread has finished writing, and conversion needs the closed
			// file.
			stopThread.Set();
			if (audioSource != null)
			{
				audioSource.DataAvailable -= AudioSource_DataAvailable;
				audioSource.Dispose();
			}
			screenThread.Join();
			writer.Close();
			stopThread.Dispose();

			FFMpegConverter ffMpeg = new FFMpegConverter();
			ffMpeg.ConvertMedia(tempFileName, FinalFileName, "mp4");
			File.Delete(tempFileName);
		}

		private void RecordScreen()
		{
			Stopwatch stopwatch = new Stopwatch();
			// Four bytes per pixel, matching the 32-bit format that GetScreenshot copies out.
			byte[] frameBuffer = new byte[displayBounds.Width * displayBounds.Height * 4];
			Task videoWriteTask = null;
			bool isFirstFrame = true;
			int _totalFrames = 0;

			TimeSpan timeOut = TimeSpan.Zero;
			stopwatch.Start();
			// The wait also paces frames: it sleeps for timeOut unless stop is signalled.
			while (!stopThread.WaitOne(timeOut))
			{

				if (GetScreenshot(frameBuffer))
				{
					_totalFrames++;
					if (!isFirstFrame)
					{
						// From the second frame on, the previous asynchronous write must finish
						// before the audio callback may write its next block.
						videoWriteTask.Wait();
						videoFrameWritten.Set();
					}
					if (audioStream != null)
					{
						int waitAny = WaitHandle.WaitAny(new WaitHandle[]
						{
						audioBlockWritten,
						stopThread
						});
						// Index 1 is stopThread, so stopping while waiting for audio ends the loop
						// without writing this frame.
						if (waitAny == 1)
						{
							break;
						}
					}
					videoWriteTask = videoStream.WriteFrameAsync(isKeyFrame: true, frameBuffer, 0, frameBuffer.Length);
					// Sleeps until frame n is due at n/24 seconds. After 48 frames with 1.9 s
					// elapsed the wait is 0.1 s; when capture runs behind, the wait is clamped to
					// zero and the next frame follows immediately.
					timeOut = TimeSpan.FromSeconds(_totalFrames / (double)writer.FramesPerSecond - stopwatch.Elapsed.TotalSeconds);
					if (timeOut < TimeSpan.Zero)
					{
						timeOut = TimeSpan.Zero;
					}
					isFirstFrame = false;
				}
			}

			stopwatch.Stop();
			// Waits for the last pending write so that Dispose does not close the writer while a
			// frame is still being written.
			if (!isFirstFrame)
			{
				videoWriteTask.Wait();
			}
		}

		/// <summary>
		/// Fills buffer with one frame and returns true, or returns false when the screen copy
		/// fails, in which case the caller skips that frame.
		/// </summary>
		private bool GetScreenshot(byte[] buffer)
		{
			Size bitmapSize;
			Bitmap bitmap;

			if (isStaticImage)
			{
				// In static-image mode the file is reloaded on every frame and drawn at the
				// display size, so the copy of buffer.Length bytes stays within the image.
				using (Image image = Image.FromFile(screenShotImageFileName))
				{
					bitmap = new Bitmap(image, displayBounds.Size);
				}
			}
			else
			{
				bitmap = new Bitmap(displayBounds.Width, displayBounds.Height);
			}

			bitmapSize = bitmap.Size;

			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				try
				{
					if (!isStaticImage)
					{
						graphics.CopyFromScreen(displayBounds.Location, new Point(0, 0), displayBounds.Size);
						if (cursorBmp != null)
						{
							// The cursor is drawn at its screen position shifted into
							// display-relative coordinates.
							Rectangle cursorBounds = new Rectangle(Cursor.Position.X - displayBounds.X, Cursor.Position.Y - displayBounds.Y, cursorBmp.Size.Width, cursorBmp.Size.Height);
							graphics.DrawImage(cursorBmp, cursorBounds);
						}
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("CopyFromScreen - " + ex.Source + " - " + ex.Message);
					graphics.Dispose();
					bitmap.Dispose();
					return false;
				}
				graphics.Flush();
			}

			// Format32bppRgb has a stride of width times 4, so copying buffer.Length bytes takes
			// exactly the whole image.
			BitmapData bitmapData = bitmap.LockBits(new Rectangle(new Point(0, 0), bitmapSize), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
			Marshal.Copy(bitmapData.Scan0, buffer, 0, buffer.Length);
			bitmap.UnlockBits(bitmapData);

			bitmap.Dispose();

			return true;
		}

		private Bitmap GetCursorBitmap()
		{
			Bitmap bmp;
			Win32Stuff.CURSORINFO pci;

			pci = default(Win32Stuff.CURSORINFO);
			// cbSize must hold the structure size before GetCursorInfo is called.
			pci.cbSize = Marshal.SizeOf(pci);
			if (Win32Stuff.GetCursorInfo(out pci))
			{
				// Flag 1 means the cursor is showing. A hidden cursor, or any failing call, leaves
				// the recording without a cursor overlay.
				if (pci.flags == 1)
				{
					IntPtr hicon = Win32Stuff.CopyIcon(pci.hCursor);
					if (Win32Stuff.GetIconInfo(hicon, out _))
					{
						Icon ic = Icon.FromHandle(hicon);
						try
						{
							bmp = ic.ToBitmap();
						}
						catch (Exception ex)
						{
							Console.WriteLine("CaptureCursor - " + ex.Source + " - " + ex.Message);
							bmp = null;
						}
						return bmp;
					}
				}
			}
			bmp = null;
			return bmp;
		}

		public static bool AudioCheck()
		{
			int waveInDev = 0;
			bool goodAudio = false;

			for (int deviceId = 0; deviceId < WaveInEvent.DeviceCount; deviceId++)
			{
				WaveInCapabilities WaveInCaps = WaveInEvent.GetCapabilities(deviceId);

				// A device qualifies when it supports both 44.1 kHz 16-bit mono and stereo. The
				// first such device ends the search and makes the result true.
				if (audioFormats.All(WaveInCaps.SupportsWaveFormat))
				{
					if (WaveInCaps.ProductName.StartsWith("Stereo Mix")) waveInDev = deviceId;
					goodAudio = true;
					break;
				}
			}
			return goodAudio;
		}

		private static readonly SupportedWaveFormat[] audioFormats = {
			SupportedWaveFormat.WAVE_FORMAT_44M16,
			SupportedWaveFormat.WAVE_FORMAT_44S16
		};

		public static event EventHandler<List<double>> VideoProgress;

		private static double totalDuration = 0;

		private static int progress = 0;

		public static int CombineVideo(string[] moviesToCombine, string outputFileName, out string error)
		{
			error = string.Empty;

			foreach (string moviePath in moviesToCombine)
			{
				if (!File.Exists(moviePath))
				{
					error = "Bestand " + moviePath + " niet gevonden.";
					return 0;
				}
			}

			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(outputFileName));

				ConcatSettings nrecosettings = new ConcatSettings();

				FFMpegConverter ffmpeg = new FFMpegConverter();
				// progress and totalDuration are static and reset here, and the progress handler
				// fills totalDuration while ConcatMedia runs.
				progress = 0;
				totalDuration = 0;
				ffmpeg.ConvertProgress += Ffmpeg_ConvertProgress;

				ffmpeg.ConcatMedia(moviesToCombine, outputFileName, "mp4", nrecosettings);

				// Returns the total duration in whole seconds as last reported by the progress
				// handler, or 0 if no progress event was raised.
				return (int)Math.Round(totalDuration, 0);

			}
			catch (Exception e)
			{
				error = e.Message;
				return 0;
			}
		}

		private static void Ffmpeg_ConvertProgress(object sender, ConvertProgressEventArgs e)
		{
			// Progress is in whole percent, so 30 s processed of 120 s gives 25. VideoProgress is
			// raised only when that percentage changes, with processed and total seconds in that
			// order.
			int progressCalculation = (int)((e.Processed.TotalSeconds / e.TotalDuration.TotalSeconds) * 100);

			if (progressCalculation != progress)
			{
				totalDuration = e.TotalDuration.TotalSeconds;
				progress = progressCalculation;
				List<double> parameters = new List<double>();
				parameters.Add(e.Processed.TotalSeconds);
				parameters.Add(e.TotalDuration.TotalSeconds);
				VideoProgress?.Invoke(sender, parameters);
			}
		}
	}
}
