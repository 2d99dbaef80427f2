/*
 * Platform contract that returns a string for a named file, or reads a named document.
 */
namespace GallaVik.DependancyService
{
	public interface IFileReader
	{
        string GetStream(string fileName);
        void ReadDocument(string fileName);

    }
}
