using GallaVik.Helpers;
using GallaVik.Pages;
using GallaVik.Pages.Sunrise;
using GallaVik.ResponseModel;

namespace GallaVik.CustomeLayout;

/// <summary>
/// Message row of the staff directory chat (SmileStaffDirectory). The row is built as in the
/// resident's staff chat; a tap selects the message for SmileStaffDirectory's copy and delete
/// toolbar items instead of CommunityCommunication's.
/// </summary>
public class StuffResidentMessageTemplate : CommunityCommunicationMessageTemplate
{
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (View is not Grid grid || grid.Children.FirstOrDefault() is not StackLayout stacklayoutMessageView)
        {
            return;
        }
        var tapGestureRecognizer = new TapGestureRecognizer
        {
            NumberOfTapsRequired = 1,
            CommandParameter = BindingContext,
        };
        tapGestureRecognizer.Tapped += (s, e) =>
        {
            if (e.Parameter is MessageModel msgModel)
            {
                // The cell sits five levels below SmileStaffDirectory (ListView, two layouts, the
                // content view).
                var obj = this.Parent.Parent.Parent.Parent.Parent as ContentPage;
                if (SmileStaffDirectory.listitemTapped.Contains(msgModel.MessageId))
                {
                    stacklayoutMessageView.BackgroundColor = Colors.White;
                    SmileStaffDirectory.listitemTapped.Remove(msgModel.MessageId);
                    if (SmileStaffDirectory.listitemTapped.Count <= 0)
                    {
                        obj.ToolbarItems.Clear();
                        SmileStaffDirectory.DeleteOrSendInProgress = false;
                    }
                }
                else
                {
                    // The poll is held while messages are selected, so the selection is not
                    // rebuilt away.
                    SmileStaffDirectory.DeleteOrSendInProgress = true;
                    stacklayoutMessageView.BackgroundColor = Color.FromArgb(Constant.SelectedMessageColor);
                    SmileStaffDirectory.listitemTapped.Add(msgModel.MessageId);
                    if (SmileStaffDirectory.listitemTapped.Count == 1)
                    {
                        obj.ToolbarItems.Clear();
                        obj.ToolbarItems.Add(SmileStaffDirectory.listitemDeleted);
                        obj.ToolbarItems.Add(SmileStaffDirectory.copyTool);
                    }
                }
            }
        };
        grid.GestureRecognizers.Clear();
        grid.GestureRecognizers.Add(tapGestureRecognizer);
    }
}
