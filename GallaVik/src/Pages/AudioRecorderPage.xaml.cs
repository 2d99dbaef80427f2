/*
 * Audio recording popup: starting checks recorder permission into App.PermissionIssue and swaps
 * the start row for the stop row, while stopping stores the recorded stream in App.AudioFile. Both
 * outcomes send the "AudioRecorded" message and close the popup, leaving the result in those
 * shared App fields.
 */
using GallaVik.Helpers;

namespace GallaVik.Pages;
public partial class VoiceRecorder : Mopups.Pages.PopupPage
{
    public VoiceRecorder()
    {
        InitializeComponent();
        // Start_Recording hides this while recording, so a running recording can only end through
        // Stop_Recording.
        closeBtn.IsVisible = true;
    }
    async void OnClose(object sender, EventArgs e)
    {
        await Mopups.Services.MopupService.Instance.RemovePageAsync(this);
    }
    async void Start_Recording(object sender, EventArgs e)
    {
        try
        {
            App.PermissionIssue = !Utility.GetRecorder().CanRecordAudio;
            if (!App.PermissionIssue)
            {
                rowStartRecording.IsVisible = false;
                rowStopRecording.IsVisible = true;
                closeBtn.IsVisible = false;
                await Utility.GetRecorder().StartAsync();
                return;
            }
            // Reached only without recording permission: the same message goes out with
            // PermissionIssue true and AudioFile unchanged.
            MessagingCenter.Send<App>((App)Application.Current, "AudioRecorded");
            await Mopups.Services.MopupService.Instance.RemovePageAsync(this);
        }
        catch (Exception)
        {
        }
    }

    async void Stop_Recording(object sender, EventArgs e)
    {

        try
        {
            var recordedAudio = await Utility.GetRecorder().StopAsync();
            // Set before the message is sent, so AudioRecorded handlers see the new stream.
            App.AudioFile = recordedAudio.GetAudioStream();
            MessagingCenter.Send<App>((App)Application.Current, "AudioRecorded");
            await Mopups.Services.MopupService.Instance.RemovePageAsync(this);
        }
        catch (Exception)
        {
        }

    }
}
