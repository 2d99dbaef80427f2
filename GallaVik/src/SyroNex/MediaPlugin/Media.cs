using System;

namespace SyroNex.MediaPlugin
{
    /// <summary>
    /// Gives the platform's media implementation.
    /// </summary>
    public static class Media
    {
        static readonly Lazy<IMedia> implementation = new Lazy<IMedia>(() => new MediaImplementationShared());

        public static IMedia Current => implementation.Value;
    }
}
