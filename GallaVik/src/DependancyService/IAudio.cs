/*
 * Platform contract that plays or pauses an audio file named by its file name.
 */
namespace GallaVik.DependancyService
{
	public interface IAudio
	{
        void PlayAudioFile(string fileName);
        void Pause(string fileName);
    }
}
