/*
 * Platform contract that shuts down the running application from shared code.
 */
namespace GallaVik.DependancyService
{
	public interface ICloseApplication
	{
		void closeApplication();
	}
}
