/*
 * Wraps a typed result with a status code, error details, display message and timestamp.
 */
using System;

namespace GallaVik.Model
{
    public class GenericWrapper<T>
    {
        public T Result { get; set; }
        public int StatusCode { get; set; }
        public object ExceptionDetail { get; set; }
        public object Errors { get; set; }
        public string DisplayMessage { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
