/*
 * Shows a message's current text in an editable popup and, on update, posts the new text with that
 * message's id to the edit endpoint. Cancel just closes the popup. A success status shows a toast,
 * closes the popup and then broadcasts "ReloadMessages" so a listening page can refresh. Any other
 * status leaves the popup open and shows the server's display message.
 */
using Mopups.Pages;
using Mopups.Services;
using Newtonsoft.Json;
using GallaVik.ApiHandler;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;
using GallaVik.ResponseModel;
using Controls.UserDialogs.Maui;
namespace GallaVik.Pages;

public partial class EditMessagePopup : PopupPage
{
    MessageModel _model;
    /// <summary>
    /// Passed into the post call as well as receiving its result, so it holds the latest response.
    /// </summary>
    GenericWrapper<EditMessageResponse> objResponse;
    public EditMessagePopup(MessageModel model)
	{
		InitializeComponent();
        msgWrapper.BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(Constant.MessageBackgroundColor);
		_model = model;
        txtMessage.Text = model.Message;
    }

    private async void btnCancel_Clicked(object sender, EventArgs e)
    {
        await MopupService.Instance.RemovePageAsync(this, true);
    }

    private async void btnUpdate_Clicked(object sender, EventArgs e)
    {
        // Null or empty text is rejected, but whitespace-only text passes.
        if (string.IsNullOrEmpty(txtMessage.Text))
        {
            await DisplayAlert("Alert", AppResource.EmptyMessageValidation, GenericCodes.OkText);
            return;
        }
        else if (txtMessage.Text.Equals(_model.Message))
        {
            // An ordinal, case-sensitive match, so changing only letter case counts as an edit.
            await DisplayAlert("Alert", AppResource.SameMessageValidation, GenericCodes.OkText);
            return;
        }
        // Shown only after both checks, so the early returns have no loading indicator to hide.
        UserDialogs.Instance.ShowLoading();

        var param = new EditMessageRequest()
        {
            MessageId = _model.MessageId,
            MessageContent = txtMessage.Text
        };

        var URl = GallaVikPreferences.GetBaseUrl() + Domain.EditMessageByAdmin;
        objResponse = await RestApi.Instance.PostWithGenericWrapper<GenericWrapper<EditMessageResponse>>(URl, true, GenricHeaderSetting.SetHeader(),
                                     JsonConvert.SerializeObject(param), objResponse);
        if (objResponse.StatusCode == GenericCodes.Success)
        {
            UserDialogs.Instance.HideHud();
            DependencyService.Get<IToast>().ShowToast(AppResource.MessageEdited);
            await MopupService.Instance.RemovePageAsync(this, true);
            // Sent after the popup is removed, so the reload happens once the popup has closed.
            MessagingCenter.Send<string, string>("AdminMessagePage", "ReloadMessages", string.Empty);
        }
        else
        {
            UserDialogs.Instance.HideHud();
            await DisplayAlert("Alert", objResponse.DisplayMessage, GenericCodes.OkText);
        }
    }
}
