/*
 * Stores one file extension and one file URL in static fields, so every caller in the process
 * shares the same pair through these setters and getters.
 */
namespace GallaVik_Api.GenricMethod
{
    public class FileExtension
    {
        /// <summary>
        /// This is null until SetFileExtension is called, and each later call overwrites it for all
        /// callers.
        /// </summary>
        private static string File_Extension;
        private static string File_URL;
        public static void SetFileExtension(string Extension)
        {
            File_Extension = Extension;
        }
        public static string GetExtension()
        {
            return File_Extension;
        }
        public static void SetFileURL(string URL)
        {
            File_URL = URL;
        }
        public static string GetFileURL()
        {
            return File_URL;
        }
    }
}
