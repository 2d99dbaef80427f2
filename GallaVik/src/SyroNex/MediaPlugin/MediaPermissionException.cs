/*
 * Exception whose Message lists the required permissions.
 */
using System;

namespace SyroNex.MediaPlugin
{
    public class MediaPermissionException : Exception
    {
        public string[] Permissions { get; }
        public MediaPermissionException(params string[] permissions)
        {
            Permissions = permissions;
        }

        /// <summary>
        /// Example: permissions Camera and Storage give "Camera, Storage permission(s) are
        /// required."
        /// </summary>
        public override string Message => string.Join(", ", Permissions) + " permission(s) are required.";
    }
}
