/*
 * Calls the URL and date helpers directly with fixed inputs. The Get_API_Url methods must
 * form-encode free text: space becomes '+', while '&', '+' and '=' are percent-encoded.
 * Utility.GetDateForAPI must reformat a date it can read and hand back any other text unchanged.
 */
using GallaVik.ApiHandler;
using GallaVik.Helpers;
using Xunit;

namespace GallaVik.Tests
{
    // The query builders the jobs rest on: values that can hold spaces or '&' are encoded, dates go out as dd-MMM-yyyy.
    public class ApiUrlTests
    {
        [Fact]
        public void Free_text_values_are_url_encoded()
        {
            var urls = new Get_API_Url();
            Assert.Equal("b?groupId=5&name=Book+%26+Tea", urls.RenameResidentUserGroups("b", 5, "Book & Tea"));
            Assert.EndsWith("&Status=In+Progress", urls.SaveMaintenanceRequest("b", 1, 2, 3, 4, true, "In Progress"));
            Assert.Equal("b?userId=7&deviceType=ANDROID&token=a%2Bb%3D&isActive=True&oldToken=", urls.SaveMobileAppToken("b", 7, "ANDROID", "a+b=", true));
            Assert.Equal("b?token=t&message=Hi+%26+bye&badgeCount=1", urls.SendPushNotificationToANDROID("b", "t", "Hi & bye"));
        }

        [Fact]
        public void Dates_for_the_api_are_day_month_year_and_bad_input_passes_through()
        {
            var before = System.Globalization.CultureInfo.CurrentCulture;
            // Under en-US, "3/5/2024" is read month first, which is why 05-Mar-2024 is expected.
            // The finally puts back the previous culture so later tests on this thread are not
            // affected.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            try
            {
                Assert.Equal("05-Mar-2024", Utility.GetDateForAPI("3/5/2024"));
                Assert.Equal("not a date", Utility.GetDateForAPI("not a date"));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = before;
            }
        }
    }
}
