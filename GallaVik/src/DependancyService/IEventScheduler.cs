/*
 * Platform contract that adds an appointment built from an event model and reports success.
 */
using System.Threading.Tasks;
using GallaVik.ResponseModel;

namespace GallaVik.DependancyService
{
    public interface IEventScheduler
	{
		Task<bool> AddAppointment(SELTETECPortal_Events model);
    }
}
