/*
 * Pairs a file path with a delegate that supplies its content; GetStream runs that delegate on
 * every call, and Dispose releases nothing.
 */
using System;
using System.IO;

namespace SyroNex.MediaPlugin
{
    /// <summary>
    /// A picked or captured file.
    /// </summary>
    public class MediaFile : IDisposable
    {
        readonly Func<Stream> streamGetter;

        public MediaFile(string path, Func<Stream> streamGetter)
        {
            Path = path;
            this.streamGetter = streamGetter;
        }

        public string Path { get; }

        public Stream GetStream() => streamGetter();

        public void Dispose()
        {
        }
    }
}
