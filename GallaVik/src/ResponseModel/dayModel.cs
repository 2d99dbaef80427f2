namespace GallaVik.ResponseModel;

/// <summary>
/// One day entry with its display color string.
/// </summary>
public class dayModel
{
    public int day { get; set; } //day to show

    public string color { get; set; }
}
