/*
 * A community entry with name, subdomain, url and logo fields.
 */
namespace GallaVik.ResponseModel
{
    public class CommunitiesModel
    {
        public string Name { get; set; }

        public string SubDomain { get; set; }

        public string Url { get; set; }

        public string Logo { get; set; }

        public string LogoPath { get; set; }

        public string SourceCode { get; set; }

        /// <summary>
        /// Builds the fixed images base address plus "/" plus Logo only when Url, LogoPath and Logo
        /// are all non-empty. Otherwise it returns the default logo address. Url and LogoPath act
        /// only as gates and never appear in the result.
        /// </summary>
        public string LogoAbsolutePath
        {
            get
            {
                return !string.IsNullOrEmpty(Url) &&
                    !string.IsNullOrEmpty(LogoPath) &&
                    !string.IsNullOrEmpty(Logo)
                    ? string.Format("{0}/{1}", "https://smilesites.example/sitesimages", Logo)
                    : "https://smilesites.example/sitesimages/smile.png";
            }
        }

    }
}
