/*
 * Speaks text with Android's engine, which initializes asynchronously. The first call creates the
 * engine and keeps the text, and OnInit speaks it once initialization succeeds. Later calls speak
 * at once at rate 0.2, flushing anything still queued.
 */
using Android.App;
using Android.OS;
using Android.Speech.Tts;
using GallaVik.DependancyService;
using System;
using TextToSpeech = Android.Speech.Tts.TextToSpeech;

namespace GallaVik.Droid.Depandencies
{
    public class TextToSpeech_Android : Java.Lang.Object, ITextToSpeech, TextToSpeech.IOnInitListener
    {
        private TextToSpeech speaker;
        private string toSpeak;

        public void Speak(string text)
        {
            // Null, empty or whitespace text is ignored.
            if (!string.IsNullOrWhiteSpace(text))
            {
                toSpeak = text;
                if (speaker == null)
                {
                    speaker = new TextToSpeech(Android.App.Application.Context, this);
                }
                else
                {
                    // A rate of 0.2 is a fifth of normal speed. It is set only here, so the first
                    // utterance uses the default rate.
                    speaker.SetSpeechRate(0.2F);
                    speaker.Speak(toSpeak, QueueMode.Flush, null, null);
                }
            }
        }
        public void OnInit(OperationResult status)
        {
            if (status.Equals(OperationResult.Success))
            {
                speaker.Speak(toSpeak, QueueMode.Flush, null, null);
            }
        }

        public void Stop()
        {
            speaker?.Stop();
        }
    }
}
