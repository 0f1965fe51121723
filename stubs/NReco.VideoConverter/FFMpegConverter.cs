// Stand-in for NReco.VideoConverter (not served): converts and joins media files by running ffmpeg, as the real library does
// (which ships its own ffmpeg.exe; here ffmpeg is the one on the PATH, or the one FFMpegToolPath names).
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace NReco.VideoConverter
{
	public class ConvertProgressEventArgs : EventArgs
	{
		public ConvertProgressEventArgs(TimeSpan processed, TimeSpan totalDuration) { Processed = processed; TotalDuration = totalDuration; }
		public TimeSpan Processed { get; }
		public TimeSpan TotalDuration { get; }
	}

	public class ConcatSettings
	{
		public bool ConcatVideoStream { get; set; } = true;
		public bool ConcatAudioStream { get; set; } = true;
	}

	public class FFMpegException : Exception
	{
		public FFMpegException(int errorCode, string message) : base(message) { ErrorCode = errorCode; }
		public int ErrorCode { get; }
	}

	public class FFMpegConverter
	{
		private static readonly Regex DurationRegex = new Regex(@"Duration:\s*(\d+:\d+:\d+(\.\d+)?)");
		private static readonly Regex TimeRegex = new Regex(@"time=\s*(\d+:\d+:\d+(\.\d+)?)");

		public string FFMpegToolPath { get; set; } = "";
		public string FFMpegExeName { get; set; } = "ffmpeg";

		public event EventHandler<ConvertProgressEventArgs> ConvertProgress;

		public void ConvertMedia(string inputFile, string outputFile, string outputFormat)
		{
			Run($"-y -i \"{inputFile}\" -f {outputFormat} \"{outputFile}\"");
		}

		/// <summary>Joins the files one after the other (ffmpeg's concat filter) into outputFile.</summary>
		public void ConcatMedia(string[] inputFiles, string outputFile, string outputFormat, ConcatSettings settings)
		{
			var inputs = string.Concat(inputFiles.Select(f => $"-i \"{f}\" "));
			var streams = string.Concat(Enumerable.Range(0, inputFiles.Length).Select(i => (settings.ConcatVideoStream ? $"[{i}:v]" : "") + (settings.ConcatAudioStream ? $"[{i}:a]" : "")));
			var filter = $"{streams}concat=n={inputFiles.Length}:v={(settings.ConcatVideoStream ? 1 : 0)}:a={(settings.ConcatAudioStream ? 1 : 0)}";
			Run($"-y {inputs}-filter_complex \"{filter}\" -f {outputFormat} \"{outputFile}\"");
		}

		private void Run(string arguments)
		{
			var total = TimeSpan.Zero;
			var log = new System.Text.StringBuilder();
			var start = new ProcessStartInfo(Path.Combine(FFMpegToolPath, FFMpegExeName), arguments)
			{
				UseShellExecute = false,
				RedirectStandardError = true,
				CreateNoWindow = true,
			};
			using (var process = Process.Start(start))
			{
				string line;
				while ((line = process.StandardError.ReadLine()) != null)
				{
					log.AppendLine(line);
					var duration = DurationRegex.Match(line);
					if (duration.Success)
						total += TimeSpan.Parse(duration.Groups[1].Value, CultureInfo.InvariantCulture);
					var time = TimeRegex.Match(line);
					if (time.Success && total > TimeSpan.Zero)
						ConvertProgress?.Invoke(this, new ConvertProgressEventArgs(TimeSpan.Parse(time.Groups[1].Value, CultureInfo.InvariantCulture), total));
				}
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new FFMpegException(process.ExitCode, log.ToString());
			}
		}
	}
}
