/*
 * Platform contract returning one base-location string from platform-specific code.
 */
namespace GallaVik.DependancyService
{
	public interface IBaseUrl
	{
		string Get();
	}
}
