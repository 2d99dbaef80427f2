using System.Collections.Generic;

namespace GallaVik.ResponseModel
{
    /// <summary>
    /// App versions listed under one name, plus when they were last updated.
    /// </summary>
    public class MobileAppVersionsResponce
    {
        public string Name { get; set; }
        public List<string> Version { get; set; }
        public string LastUpdate { get; set; }
    }
}
