/*
 * Plays one audio file at a time through a single shared MediaPlayer. Each new file stops and
 * releases the previous player before a fresh one is prepared and started.
 */
using Android.Media;
using GallaVik.DependancyService;
using System;

namespace GallaVik.Droid.Depandencies
{
    public class AudioService : IAudio
    {
        private MediaPlayer player;

        public void Pause(string fileName)
        {
            try
            {
                // Before the first PlayAudioFile call, player is null; the exception is caught, so
                // the call does nothing.
                if (player.IsPlaying)
                    player.Pause();
            }
            catch (Exception ex)
            {

            }
        }

        public void PlayAudioFile(string fileName)
        {
            try
            {
                if (player != null && player.IsPlaying)
                    player.Pause();

                if (player != null)
                    player.Release();

                player = new MediaPlayer();
                player.SetDataSource(fileName);
                player.SetAudioStreamType(Android.Media.Stream.Music);
                // Prepare blocks until the source is ready, and any failure is swallowed.
                player.Prepare();
                player.Start();
            }

            catch (Exception ex)
            {
            }
        }
    }
}
