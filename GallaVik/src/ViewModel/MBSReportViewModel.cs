/*
 * When the view appears, fetches a list of MBS report entries from the REST API for the stored
 * resident or division id, with a loading indicator shown during the call. On success it builds a
 * fresh pie chart with one slice per entry, sized by TotalCount and coloured from the entry's hex
 * code. Otherwise it shows the response's display message as a toast.
 */
using System;
using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Series;
using GallaVik.ApiHandler;
using GallaVik.GlobalResources.Resources;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using UserDialogs = Controls.UserDialogs.Maui.UserDialogs;

namespace GallaVik.ViewModel
{
    public class MBSReportViewModel : ViewModelBase
    {

        private PlotModel _plotModel;
        public PlotModel PlotModel
        {
            get { return _plotModel; }
            set
            {
                _plotModel = value;
                RaisePropertyChanged(nameof(PlotModel));
            }
        }
        /// <summary>
        /// Keeps the last response; it is passed into the request call and then replaced by that
        /// call's result.
        /// </summary>
        GenericWrapper<List<MBSReportModel>> response;

        public async override void OnAppearing(object navigationContext)
        {
            base.OnAppearing(navigationContext);

            string baseUrl = GallaVikPreferences.GetBaseUrl() + Domain.GetMbsReport;
            string residentOrDivisionId = GallaVikPreferences.GetResidentOrDivisionId();
            UserDialogs.Instance.ShowLoading(AppResource.Loading);
            response = await RestApi.Instance.GetWithGenericWrapper<GenericWrapper<List<MBSReportModel>>>(new Get_API_Url().GetMBSReport(baseUrl, residentOrDivisionId), true, GenricHeaderSetting.SetHeader(), response);
            UserDialogs.Instance.HideHud();
            if (response.StatusCode == GenericCodes.Success)
            {
                // The new model is assigned, and change notification raised, before any series are
                // added to it.
                PlotModel = new PlotModel();
                // Labels are drawn only outside slices, as name then count, and slices cannot be
                // selected.
                var barSeries = new PieSeries
                {
                    StrokeThickness = 2.0,
                    InsideLabelFormat = "",
                    AngleSpan = 360,
                    StartAngle = 0,
                    OutsideLabelFormat = "{1}: {0}",
                    SelectionMode = OxyPlot.SelectionMode.None
                };

                // Add data to the pie series
                foreach (MBSReportModel data in response.Result)
                {


                    barSeries.Slices.Add(new PieSlice(data.Name, data.TotalCount)
                    {
                        IsExploded = false,
                        Fill = OxyColor.Parse("#" + data.ColorCode)
                    });
                }
                // Add the pie series to the model
                PlotModel.Series.Add(barSeries);
            }
            else
            {
                UserDialogs.Instance.ShowToast(response.DisplayMessage);
            }


        }
    }
}
