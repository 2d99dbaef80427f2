/*
 * Shared constants: the success code 200, user-facing texts read from AppResource, and numeric
 * role ids.
 */
namespace GallaVik.Helpers
{
    public static class GenericCodes
    {
        public static int Success = 200;


        /// <summary>
        /// These strings are read from AppResource once, when the class is first used, and keep
        /// that text afterwards.
        /// </summary>
        public static string OkText = AppResource.OK;
        public static string NoResidentToMessage = AppResource.NoResidentsInDivision;
        public static string GenericErrorMessage = AppResource.GenericError;

        public static int RoleIdForNonSunriseFamily = 6;
        public static int RoleIdForNonSunriseAdmin = 8;
        public static int RoleIdForSunriseAdmin = 8;
        public static int RoleIdForSunriseResident = 5;

    }
}
