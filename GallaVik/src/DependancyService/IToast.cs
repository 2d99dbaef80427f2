/*
 * Platform contract that shows a short toast message to the user.
 */
namespace GallaVik.DependancyService
{
	public interface IToast
	{
		void ShowToast(string message);
		
	}
}
