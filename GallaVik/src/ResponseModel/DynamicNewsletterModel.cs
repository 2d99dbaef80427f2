/*
 * Lists a facility's newsletters. Each Newsletter holds one string per language, under en and fr.
 */
namespace GallaVik.ResponseModel;

public class DynamicNewsletterModel
{
    public string FacilityName { get; set; }

    public int FacilityId { get; set; }

    public List<Newsletter> Newsletters { get; set; }
}

public class Newsletter
{
    public string en { get; set; }

    public string fr { get; set; }
}
