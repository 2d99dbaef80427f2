/*
 * A key and value pair describing one error.
 */
namespace GallaVik.ResponseModel;

public class ErrorMessage
{
    public string Value { get; set; }

    public string Key { get; set; }
}
