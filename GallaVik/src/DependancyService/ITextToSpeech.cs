/*
 * Platform contract that speaks a given text aloud and stops the speech.
 */
namespace GallaVik.DependancyService
{
    public interface ITextToSpeech
    {
        void Speak(string text);
        void Stop();
    }
}
