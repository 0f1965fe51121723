// Stand-in for System.Speech's SpeechSynthesizer (Mono has no System.Speech): a plain stand-in for the audio output device.
namespace System.Speech.Synthesis
{
	public sealed class SpeechSynthesizer : IDisposable
	{
		public void SetOutputToDefaultAudioDevice() { }

		/// <summary>Speaking rate, -10 to 10.</summary>
		public int Rate { get; set; }

		public void SpeakAsync(string textToSpeak) { }

		public void Dispose() { }
	}
}
