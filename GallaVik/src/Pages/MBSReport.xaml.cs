/*
 * Builds a chart page for an MBS report. It loads an HTML template from the device, fetches report
 * rows from the API and fills numbered placeholders in the template with each row's count, label
 * and colour. The result is shown in a square WebView sized to the screen width. The constructor
 * starts the load without awaiting it, so the page shows before the chart is added.
 */
using Controls.UserDialogs.Maui;
using GallaVik;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;

namespace GallaVik.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MBSReport : ContentPage
    {
        /// <summary>
        /// Holds the last API result. It is also passed into the request call.
        /// </summary>
        GenericWrapper<List<MBSReportModel>> response = null;
        public MBSReport()
        {
            InitializeComponent();
            Title = AppResource.MBSReportTitle;
            // LoadData is async void, so any exception it throws is not observed here.
            LoadData();
        }
        private async void LoadData()
        {
            string html = DependencyService.Get<IFileReader>().GetStream("chart.html");
            html = await GetReportData(html);
            var urlSource = new HtmlWebViewSource
            {
                BaseUrl = DependencyService.Get<IBaseUrl>().Get(),
                Html = html
            };
            // Height and width both use the screen width, which keeps the chart square.
            var webview = new WebView
            {
                Source = urlSource,
                HeightRequest = App.ScreenWidth,
                WidthRequest = App.ScreenWidth
            };
            chartWrapper.Children.Add(webview);
        }

        private async Task<string> GetReportData(string html)
        {
            string HostUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMbsReport;
            UserDialogs.Instance.ShowLoading(AppResource.Loading, MaskType.Black);
            response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<MBSReportModel>>>(new Get_API_Url().GetMBSReport(HostUrl, GallaVikPreferences.GetResidentOrDivisionId()), true, GenricHeaderSetting.SetHeader(), response);
            UserDialogs.Instance.HideHud();
            // On a failed status or an empty list, the template is returned with its placeholders
            // unfilled.
            if (response.StatusCode == GenericCodes.Success && response.Result.Any())
            {
                int cnt = 1;
                // The sum is the denominator for each row's percentage.
                int totalCount = response.Result.Select(x => x.TotalCount).Sum();
                // Rows are numbered by descending count, so placeholder 1 holds the largest value.
                foreach (var i in response.Result.OrderByDescending(x => x.TotalCount))
                {
                    string v = "[V" + cnt.ToString() + "]";
                    string l = "[L" + cnt.ToString() + "]";
                    string c = "[C" + cnt.ToString() + "]";



                    // The count is multiplied by 100 before the cast to double. For counts 30 and
                    // 10, the total is 40, which gives 75 and then "75%".
                    double avg = (double)(i.TotalCount * 100) / totalCount;
                    string avgStr = avg.ToString("0.##") + "%";
                    // A name other than mind, body or spirit, in any letter case, leaves the label
                    // empty.
                    var label = string.Empty;

                    if (i.Name.ToLower() == "mind")
                    {
                        label = AppResource.Mind + ": " + avgStr + " (" + i.TotalCount.ToString() + ")";
                    }
                    else if (i.Name.ToLower() == "body")
                    {
                        label = AppResource.Body + ": " + avgStr + " (" + i.TotalCount.ToString() + ")";
                    }
                    else if (i.Name.ToLower() == "spirit")
                    {
                        label = AppResource.Spirit + ": " + avgStr + " (" + i.TotalCount.ToString() + ")";
                    }
                    html = html.Replace(v, i.TotalCount.ToString());
                    html = html.Replace(l, label.ToString());
                    // Colour codes that already contain '#' are used unchanged. Otherwise '#' is
                    // prefixed.
                    if (i.ColorCode.Contains("#"))
                    {
                        html = html.Replace(c, i.ColorCode);
                    }
                    else
                    {
                        html = html.Replace(c, "#" + i.ColorCode);
                    }

                    cnt = cnt + 1;
                }

            }
            return html;
        }
    }
}
