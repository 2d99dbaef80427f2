/*
 * One report entry: a name, its total count and a display color code.
 */
namespace GallaVik.ResponseModel
{
    public class MBSReportModel
    {
        public string Name { get; set; }
        public int TotalCount { get; set; }
        public string ColorCode { get; set; }
    }
}
