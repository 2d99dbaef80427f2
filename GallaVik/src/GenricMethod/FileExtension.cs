/*
 * Holds one file extension and one file URL in static fields shared across the process. Each
 * setter overwrites the last value, and each getter returns it, or null before any set.
 */
namespace GallaVik.GenricMethod
{
    public class FileExtension
    {
        static string File_Extension;
        static string File_URL;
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
