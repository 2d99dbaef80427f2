/*
 * An event with title and description, an expiry split into a date and a time of day, and a
 * where-and-when text.
 */
using System;

namespace GallaVik.ResponseModel
{
    public class SELTETECPortal_Events
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime ExpireDate { get; set; }

        public TimeSpan ExpireTime { get; set; }

        public string WhereWhen { get; set; }
    }
}
