/*
 * A user's consent record. Each flag is nullable, so null stays distinct from false.
 */
namespace GallaVik.ResponseModel
{
    public class UserConsent
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public bool? TermsOfServiceFlag { get; set; }
        public bool? DataPrivacyFlag { get; set; }
    }
}
