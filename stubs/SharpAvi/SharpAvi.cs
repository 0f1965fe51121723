// Stand-in for SharpAvi (not served): an AVI (RIFF) writer with one video stream and optional PCM audio streams.
// The MPEG-4 VCM codec is a Windows video codec: the stand-in stores the frames uncompressed (32-bit RGB) instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace SharpAvi
{
	/// <summary>A four-character code of the RIFF format.</summary>
	public struct FourCC
	{
		private readonly uint value;

		public FourCC(string code)
		{
			var bytes = Encoding.ASCII.GetBytes(code.PadRight(4));
			value = BitConverter.ToUInt32(bytes, 0);
		}

		public static implicit operator uint(FourCC fourCC) => fourCC.value;
	}
}

namespace SharpAvi.Output
{
	public interface IAviStream
	{
		string Name { get; set; }
	}

	public interface IAviVideoStream : IAviStream
	{
		int Width { get; }
		int Height { get; }
		void WriteFrame(bool isKeyFrame, byte[] frameData, int startIndex, int length);
		Task WriteFrameAsync(bool isKeyFrame, byte[] frameData, int startIndex, int length);
	}

	public interface IAviAudioStream : IAviStream
	{
		void WriteBlock(byte[] blockData, int startIndex, int length);
	}

	internal abstract class AviStream : IAviStream
	{
		protected AviStream(AviWriter writer, int index) { Writer = writer; Index = index; }

		public AviWriter Writer { get; }
		public int Index { get; }
		public string Name { get; set; }
		public int ChunkCount { get; set; }
		public int MaxChunkSize { get; set; }

		public abstract FourCC ChunkId { get; }
		public abstract void WriteHeaders(BinaryWriter w);
	}

	/// <summary>Frames given top row first, 4 bytes a pixel (as from Bitmap.LockBits), stored bottom row first as a DIB wants.</summary>
	internal class VideoStream : AviStream, IAviVideoStream
	{
		public VideoStream(AviWriter writer, int index, int width, int height) : base(writer, index) { Width = width; Height = height; }

		public int Width { get; }
		public int Height { get; }
		public override FourCC ChunkId => new FourCC(Index.ToString("00") + "db");

		public void WriteFrame(bool isKeyFrame, byte[] frameData, int startIndex, int length)
		{
			int stride = Width * 4;
			var flipped = new byte[stride * Height];
			for (int row = 0; row < Height && startIndex + (row + 1) * stride <= startIndex + length; row++)
				Buffer.BlockCopy(frameData, startIndex + row * stride, flipped, (Height - 1 - row) * stride, stride);
			Writer.WriteChunk(this, flipped, 0, flipped.Length, isKeyFrame);
		}

		public Task WriteFrameAsync(bool isKeyFrame, byte[] frameData, int startIndex, int length)
			=> Task.Run(() => WriteFrame(isKeyFrame, frameData, startIndex, length));

		public override void WriteHeaders(BinaryWriter w)
		{
			Writer.WriteStreamHeader(w, "vids", new FourCC("DIB "), Writer.FramesPerSecond, ChunkCount, MaxChunkSize, 0, Width, Height);
			w.Write(new FourCC("strf")); w.Write(40);
			w.Write(40); w.Write(Width); w.Write(Height); w.Write((short)1); w.Write((short)32);
			w.Write(0); w.Write(Width * Height * 4); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
		}
	}

	internal class AudioStream : AviStream, IAviAudioStream
	{
		private readonly int channels, samplesPerSecond, bitsPerSample;
		private long bytes;

		public AudioStream(AviWriter writer, int index, int channels, int samplesPerSecond, int bitsPerSample) : base(writer, index)
		{
			this.channels = channels; this.samplesPerSecond = samplesPerSecond; this.bitsPerSample = bitsPerSample;
		}

		private int BlockAlign => channels * bitsPerSample / 8;
		public override FourCC ChunkId => new FourCC(Index.ToString("00") + "wb");

		public void WriteBlock(byte[] blockData, int startIndex, int length)
		{
			bytes += length;
			Writer.WriteChunk(this, blockData, startIndex, length, true);
		}

		public override void WriteHeaders(BinaryWriter w)
		{
			Writer.WriteStreamHeader(w, "auds", new FourCC("\0\0\0\0"), samplesPerSecond, (int)(bytes / Math.Max(1, BlockAlign)), MaxChunkSize, BlockAlign, 0, 0);
			w.Write(new FourCC("strf")); w.Write(18);
			w.Write((short)1); w.Write((short)channels); w.Write(samplesPerSecond); w.Write(samplesPerSecond * BlockAlign);
			w.Write((short)BlockAlign); w.Write((short)bitsPerSample); w.Write((short)0);
		}
	}

	/// <summary>
	/// Writes the streams' chunks into the movi list as they come, and on Close the headers (at the file's start, space kept for them)
	/// and, with EmitIndex1, the idx1 index.
	/// </summary>
	public class AviWriter : IDisposable
	{
		private const int HeaderSpace = 4096;
		private readonly FileStream file;
		private readonly BinaryWriter w;
		private readonly List<AviStream> streams = new List<AviStream>();
		private readonly List<(uint id, bool key, long offset, int size)> index = new List<(uint, bool, long, int)>();
		private readonly object sync = new object();
		private bool closed;

		public AviWriter(string fileName)
		{
			file = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
			w = new BinaryWriter(file);
			file.Position = HeaderSpace;
			w.Write(new FourCC("LIST")); w.Write(0); w.Write(new FourCC("movi"));
		}

		public decimal FramesPerSecond { get; set; } = 1;

		public bool EmitIndex1 { get; set; }

		internal IAviVideoStream AddVideoStream(int width, int height)
		{
			var s = new VideoStream(this, streams.Count, width, height);
			streams.Add(s);
			return s;
		}

		public IAviAudioStream AddAudioStream(int channelCount = 1, int samplesPerSecond = 44100, int bitsPerSample = 16)
		{
			var s = new AudioStream(this, streams.Count, channelCount, samplesPerSecond, bitsPerSample);
			streams.Add(s);
			return s;
		}

		internal void WriteChunk(AviStream stream, byte[] data, int start, int length, bool key)
		{
			lock (sync)
			{
				index.Add((stream.ChunkId, key, file.Position - HeaderSpace - 8, length));
				w.Write(stream.ChunkId); w.Write(length); w.Write(data, start, length);
				if (length % 2 == 1) w.Write((byte)0);
				stream.ChunkCount++;
				stream.MaxChunkSize = Math.Max(stream.MaxChunkSize, length);
			}
		}

		internal void WriteStreamHeader(BinaryWriter h, string type, FourCC handler, decimal rate, int length, int bufferSize, int sampleSize, int width, int height)
		{
			h.Write(new FourCC("strh")); h.Write(56);
			h.Write(new FourCC(type)); h.Write(handler); h.Write(0); h.Write((short)0); h.Write((short)0); h.Write(0);
			h.Write(1000); h.Write((int)Math.Round(rate * 1000)); h.Write(0); h.Write(length); h.Write(bufferSize); h.Write(-1); h.Write(sampleSize);
			h.Write((short)0); h.Write((short)0); h.Write((short)width); h.Write((short)height);
		}

		public void Close()
		{
			lock (sync)
			{
				if (closed) return;
				closed = true;
				long moviEnd = file.Position;
				file.Position = HeaderSpace + 4;
				w.Write((int)(moviEnd - HeaderSpace - 8));
				file.Position = moviEnd;
				if (EmitIndex1)
				{
					w.Write(new FourCC("idx1")); w.Write(index.Count * 16);
					foreach (var e in index) { w.Write(e.id); w.Write(e.key ? 0x10 : 0); w.Write((int)e.offset); w.Write(e.size); }
				}
				long end = file.Position;

				var video = streams.Find(s => s is VideoStream) as VideoStream;
				var header = new MemoryStream();
				var h = new BinaryWriter(header);
				h.Write(new FourCC("avih")); h.Write(56);
				h.Write(FramesPerSecond > 0 ? (int)(1000000 / FramesPerSecond) : 0); h.Write(0); h.Write(0); h.Write(EmitIndex1 ? 0x10 : 0);
				h.Write(video?.ChunkCount ?? 0); h.Write(0); h.Write(streams.Count); h.Write(0);
				h.Write(video?.Width ?? 0); h.Write(video?.Height ?? 0); h.Write(0); h.Write(0); h.Write(0); h.Write(0);
				foreach (var s in streams)
				{
					var list = new MemoryStream();
					var l = new BinaryWriter(list);
					s.WriteHeaders(l);
					l.Flush();
					h.Write(new FourCC("LIST")); h.Write((int)list.Length + 4); h.Write(new FourCC("strl")); h.Write(list.ToArray());
				}
				h.Flush();
				var hdrl = header.ToArray();
				if (hdrl.Length + 12 + 12 + 8 > HeaderSpace)
					throw new InvalidOperationException("Too many streams for the AVI header space");

				file.Position = 0;
				w.Write(new FourCC("RIFF")); w.Write((int)(end - 8)); w.Write(new FourCC("AVI "));
				w.Write(new FourCC("LIST")); w.Write(hdrl.Length + 4); w.Write(new FourCC("hdrl")); w.Write(hdrl);
				int junk = HeaderSpace - (int)file.Position - 8;
				w.Write(new FourCC("JUNK")); w.Write(junk); w.Write(new byte[junk]);
				w.Flush();
				file.Dispose();
			}
		}

		public void Dispose() => Close();
	}
}

namespace SharpAvi.Codecs
{
	using SharpAvi.Output;

	public static class EncodingStreamFactory
	{
		/// <summary>The video stream; its frames are stored uncompressed, so frameCount, quality and codec are not needed.</summary>
		public static IAviVideoStream AddMpeg4VcmVideoStream(this AviWriter writer, int width, int height, double fps, int frameCount = 0, int quality = 70, FourCC? codec = null, bool forceSingleThreadedAccess = false)
			=> writer.AddVideoStream(width, height);
	}
}
