/*
 * Platform contract that adds an event to the device calendar and returns whether it was added,
 * with a message.
 */
using System;
using System.Threading.Tasks;

namespace GallaVik.DependancyService
{
    public interface ICalendarService
    {
        Task<(bool isAdded, string message)> AddEventToCalendar(DateTime startDate, DateTime endDate, string title, string description, string location);
    }
}
