/*
 * Exception for a missing media file; the path constructors put the path into both Message and
 * Path.
 */
using System;

namespace SyroNex.MediaPlugin
{
    public class MediaFileNotFoundException : Exception
    {
        /// <summary>
        /// Leaves Path null and the base default message.
        /// </summary>
        public MediaFileNotFoundException()
        {
        }

        public MediaFileNotFoundException(string path) : base($"Unable to locate media file at {path}")
        {
            Path = path;
        }

        public MediaFileNotFoundException(string path, Exception innerException) : base($"Unable to locate media file at {path}", innerException)
        {
            Path = path;
        }

        public string Path { get; protected set; }
    }
}
