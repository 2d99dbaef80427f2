/*
 * Lets a resident create a new maintenance request, or edit an existing one when a model is passed
 * to the constructor. Each time the page appears it shows a loading overlay and loads the location
 * list and then the issue-description list into two pickers. When editing, it preselects the
 * entries that match the passed model, then switches the title and button to update mode and fills
 * in the comment. On submit it checks that both pickers have a selection, builds a request from
 * the picker positions and the stored login details, posts it, and navigates back on success.
 */
using Controls.UserDialogs.Maui;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SmileMaintenance : ContentPage
{
    /// <summary>
    /// Null means a new request is being created; otherwise the page is in edit mode and this
    /// request's Id is sent with the update.
    /// </summary>
    private GallaVik.ResponseModel.MaintainanceModel Maintainance { get; set; }
    GallaVik.Model.GenericWrapper<List<GallaVik.ResponseModel.LocationsRequestModel>> LocationsmodelObj = new GallaVik.Model.GenericWrapper<List<GallaVik.ResponseModel.LocationsRequestModel>>();
    GallaVik.Model.GenericWrapper<List<GallaVik.ResponseModel.IssueRequestModel>> IssuemodelObj = new GallaVik.Model.GenericWrapper<List<GallaVik.ResponseModel.IssueRequestModel>>();
    ResponseModel.MaintenanceRequestModel LocationmodelObj = new ResponseModel.MaintenanceRequestModel();
    /// <summary>
    /// The header is built once when the page is created and reused for all three API calls.
    /// </summary>
    ResponseModel.HeaderModel objHeaderModel = Helpers.GenricHeaderSetting.SetHeader();

    /// <summary>
    /// Holds "true" or "false" as text, set by the checkbox handler and forced to "true" in edit
    /// mode.
    /// </summary>
    string status;
    public SmileMaintenance(GallaVik.ResponseModel.MaintainanceModel model)
    {
        Maintainance = model;
        Title = @AppResource.MaintenanceRequest;
        InitializeComponent();
    }
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The overlay stays up while both lists load one after the other and is hidden after the
        // edit-mode setup.
        UserDialogs.Instance.ShowLoading(null);
        await GetMaintenanceLocations();
        await GetMaintenanceDescriptions();
        // Takes the name from the first mapped item of the stored login details; the submit
        // handler reads the resident id from the same entry.
        ResidentName.Text = GallaVik.Helpers.GallaVikPreferences.GetOriginalLoginDetails().MappedItems[0].ResidentName;
        if (Maintainance != null)
        {
            Title = @AppResource.UpdateMaintenanceRequest;
            Upadte.Text = @AppResource.Update;
            // Edit mode starts with the checkbox image checked, which is the same state
            // EmptyImage_Click produces when it sets status to "true".
            imageSource.Source = "checkboxblackchecked.png";
            status = "true";
            if (!string.IsNullOrEmpty(Maintainance.Comment))
            {
                txtComments.Text = Maintainance.Comment;
            }
        }
        UserDialogs.Instance.HideHud();
    }
    public async Task GetMaintenanceLocations()
    {
        try
        {
            // Counts each item's position as it is added, so the selection set below points at
            // that item's place in Items.
            int index = 0;
            string api = Helpers.GallaVikPreferences.GetBaseUrl() + Helpers.Domain.GetMaintenanceLocations;
            LocationsmodelObj = await GallaVik.ApiHandler.RestApi.Instance.GetWithGenericWrapper<GallaVik.Model.GenericWrapper<List<GallaVik.ResponseModel.LocationsRequestModel>>>(new GallaVik.ApiHandler.Get_API_Url().MaintenanceLocations(api), true, objHeaderModel, LocationsmodelObj);
            if (LocationsmodelObj.StatusCode == Helpers.GenericCodes.Success)
            {
                // OnAppearing runs every time the page is shown, so the old items are cleared to
                // keep the list from being added twice.
                Locationissue.Items.Clear();
                foreach (GallaVik.ResponseModel.LocationsRequestModel locationrequestmodel in LocationsmodelObj.Result)
                {
                    Locationissue.Items.Add(locationrequestmodel.Location);
                    // Matching is done by comparing the location text, not an id.
                    if (Maintainance != null && Maintainance.Location == locationrequestmodel.Location)
                    {
                        Locationissue.SelectedItem = locationrequestmodel.Location;
                        Locationissue.SelectedIndex = index;
                    }
                    index++;
                }
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, LocationsmodelObj.DisplayMessage, Helpers.GenericCodes.OkText);
            }
        }
        catch (Exception ex)
        {
        }
    }
    /// <summary>
    /// Works the same way as GetMaintenanceLocations, but fills the description picker and matches
    /// the model's IssueDescription.
    /// </summary>
    public async Task GetMaintenanceDescriptions()
    {
        try
        {
            int index = 0;
            string api = Helpers.GallaVikPreferences.GetBaseUrl() + Helpers.Domain.GetMaintenanceDescriptions;
            IssuemodelObj = await GallaVik.ApiHandler.RestApi.Instance.GetWithGenericWrapper<GallaVik.Model.GenericWrapper<List<GallaVik.ResponseModel.IssueRequestModel>>>(new GallaVik.ApiHandler.Get_API_Url().MaintenanceLocations(api), true, objHeaderModel, IssuemodelObj);
            if (IssuemodelObj.StatusCode == Helpers.GenericCodes.Success)
            {
                issueDesc.Items.Clear();
                foreach (GallaVik.ResponseModel.IssueRequestModel locationrequestmodel in IssuemodelObj.Result)
                {
                    issueDesc.Items.Add(locationrequestmodel.Description);
                    if (Maintainance != null && Maintainance.IssueDescription == locationrequestmodel.Description)
                    {
                        issueDesc.SelectedItem = locationrequestmodel.Description;
                        issueDesc.SelectedIndex = index;
                    }
                    index++;
                }
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, IssuemodelObj.DisplayMessage, Helpers.GenericCodes.OkText);
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// Toggles the checkbox image between its empty and checked files, and sets status to match.
    /// </summary>
    private void EmptyImage_Click(object sender, EventArgs e)
    {
        try
        {
            // The sender is expected to be a StackLayout whose first child is the image; any other
            // layout makes the cast throw, and the catch then leaves both the image and status
            // unchanged.
            Image Checkimage = (Image)((StackLayout)sender).Children[0];
            // The current state is read from the file name of the image source.
            if ((Checkimage.Source as FileImageSource).File == "emptyblackcheckbox.png")
            {

                Checkimage.Source = "checkboxblackchecked.png";
                status = "true";
            }
            else
            {

                Checkimage.Source = "emptyblackcheckbox.png";
                status = "false";
            }
        }
        catch
        {

        }
    }

    private async void btn_SubmitMaintinace(System.Object sender, System.EventArgs e)
    {
        try
        {
            // A SelectedIndex of -1 means nothing has been picked, so the request is not sent.
            if (Locationissue.SelectedIndex == -1)
            {
                UserDialogs.Instance.Alert(AppResource.LocationIssue + " ", AppResource.Error, AppResource.OK);
                return;
            }
            if (issueDesc.SelectedIndex == -1)
            {
                UserDialogs.Instance.Alert(AppResource.DescriptionIssue + " ", AppResource.Error, AppResource.OK);
                return;
            }
            UserDialogs.Instance.ShowLoading(null);
            // A new object is made on each submit, so an Id or other value from an earlier attempt
            // is not carried over.
            LocationmodelObj = new GallaVik.ResponseModel.MaintenanceRequestModel();
            string uri = Helpers.GallaVikPreferences.GetBaseUrl() + Helpers.Domain.SaveMaintenanceRequest;
            LocationmodelObj.ResidentId = GallaVik.Helpers.GallaVikPreferences.GetOriginalLoginDetails().MappedItems[0].ResidentId;
            // The id is the picker position plus one. For example, the third location in the list
            // (index 2) is sent as 3, and the issue id is worked out the same way.
            LocationmodelObj.MaintenanceLocationId = Locationissue.SelectedIndex + 1;
            LocationmodelObj.MaintenanceIssueId = issueDesc.SelectedIndex + 1;
            LocationmodelObj.IsActive = true;
            // Status is set to "New" for both a new request and an update.
            LocationmodelObj.Status = "New";
            LocationmodelObj.Comment = txtComments.Text;
            if (Maintainance != null)
            {
                // Only edit mode sets Id; for a new request it keeps its default value.
                LocationmodelObj.Id = Maintainance.Id;
            }
            GallaVik.Model.GenericWrapper<GallaVik.ResponseModel.MaintenanceRequestModel> modelobj = await GallaVik.ApiHandler.RestApi.Instance.PostMaintainenceRequest<GallaVik.Model.GenericWrapper<GallaVik.ResponseModel.MaintenanceRequestModel>>(uri, true, objHeaderModel, LocationmodelObj, new GallaVik.Model.GenericWrapper<GallaVik.ResponseModel.MaintenanceRequestModel>());
            if (modelobj.StatusCode == Helpers.GenericCodes.Success)
            {
                if (Maintainance != null)
                {
                    UserDialogs.Instance.Alert(AppResource.MaintenanceRequestUpdated, AppResource.Updated, AppResource.OK);
                }
                else
                {
                    UserDialogs.Instance.Alert(AppResource.MaintenanceRequestSaved, AppResource.Saved, AppResource.OK);
                }
                // The success alert is not awaited, so the page pops back to the previous page
                // right after showing it.
                await App.Navigation.PopAsync();
            }
            else
            {
                UserDialogs.Instance.HideHud();
                await DisplayAlert(AppResource.Alert, modelobj.DisplayMessage, Helpers.GenericCodes.OkText);
            }
            UserDialogs.Instance.HideHud();
        }
        catch (Exception ex)
        {
            // Errors other than a failed status code are reported in an alert after the loading
            // overlay is hidden.
            UserDialogs.Instance.HideHud();
            await DisplayAlert(AppResource.Alert, ex.Message, Helpers.GenericCodes.OkText);
        }
        finally
        {
            UserDialogs.Instance.HideHud();
        }
    }
}
