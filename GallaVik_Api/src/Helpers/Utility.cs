/*
 * Reformats date strings into a fixed day, short month and year pattern for API calls.
 */
using System;

namespace GallaVik_Api.Helpers
{
    public static class Utility
    {
        public static string GetDateForAPI(string date)
        {
            try
            {
                DateTime d = DateTime.Parse(date);
                // The en-US culture keeps the month abbreviation in English whatever the device
                // culture is.
                return d.ToString("dd-MMM-yyyy", new System.Globalization.CultureInfo("en-US"));
            }
            catch (Exception ex)
            {
                // Input that fails to parse, including null, is returned unchanged.
                return date;
            }
        }
    }

}
