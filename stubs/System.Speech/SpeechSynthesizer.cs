// Stand-in for System.Speech's SpeechSynthesizer (Mono has no System.Speech): a plain stand-in for the audio output device.
namespace System.Speech.Synthesis
{
	public sealed class SpeechSynthesizer : IDisposable
	{
		public void SetOutputToDefaultAudioDevice() { }

		public void Dispose() { }
	}
}
