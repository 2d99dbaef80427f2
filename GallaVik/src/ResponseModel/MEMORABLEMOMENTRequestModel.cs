/*
 * Wraps a single MEMORABLEMOMENT record for a request body.
 */
namespace GallaVik.ResponseModel
{
    public class MEMORABLEMOMENTRequestModel
    {
        public MEMORABLEMOMENT MEMORABLEMOMENT { get; set; }
    }
}
