/*
 * Builds a full-screen, black, swipeable image viewer over a list of moment models, with a close
 * icon on top and download, share and delete icons below. The constructor picks a hide endpoint
 * from checkImageType, lays out the views and wires taps that act on the card view's current
 * SelectedIndex. Delete asks for confirmation, then calls either an admin delete endpoint or a
 * per-user hide endpoint. On success it sets Constant.ReloadPage, and the page is then removed
 * from App.Navigation.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using PanCardView;
using GallaVik.DependancyService;
using GallaVik.Helpers;
using GallaVik.Model;

namespace GallaVik.Pages;

public class GalleryTemplate : ContentPage
{
    public GalleryTemplate(List<MemorableMomentModel> list, int CurrentIndex, int checkImageType,bool showExpiry = false)
    {
        NavigationPage.SetHasNavigationBar(this, false);
        // A checkImageType of 0 selects the memorable-moments hide endpoint and any other value
        // selects the gallery one; the non-admin delete path later sends its request to this
        // BaseUrl.
        if (checkImageType == 0)
        {
            BaseUrl = GallaVikPreferences.GetBaseUrl() + Domain.HideMemorableMomentsForUser;
        }
        else
        {
            BaseUrl = GallaVikPreferences.GetBaseUrl() + Domain.HideGalleryForUser;
        }
        StackLayout stack = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Vertical,
            BackgroundColor = Colors.Black
        };
        StackLayout stack1 = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.Start,
            Margin = Utility.IsAndroid() ? new Thickness(0, 10, 3, 20) : new Thickness(0, 10, 10, 0)
        };
        Image image = new Image()
        {
            HeightRequest = 20,
            WidthRequest = 20,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            Source = ImageSource.FromFile("close.png")
        };
        StackLayout stackButtonImage = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.Start,
            Orientation = StackOrientation.Horizontal,
            Margin = Utility.IsAndroid() ? new Thickness(0, 10, 3, 0) : new Thickness(0, 40, 10, 100),
            Spacing = 20,
        };
        Image download = new Image()
        {
            Source = ImageSource.FromFile("downloadicon.png")
        };
        Image share = new Image()
        {
            Source = ImageSource.FromFile("shareicon.png"),
            HeightRequest = 20,
            WidthRequest = 20
        };
        Image delete = new Image()
        {
            Source = ImageSource.FromFile("deleteicon.png"),
            HeightRequest = 20,
            WidthRequest = 20
        };
        // The card height leaves 200 units of screen height for the close row and icon row; each
        // card is a PreviewGallery built with showExpiry, and the list opens at CurrentIndex.
        CardsView cardView = new CardsView
        {
            HeightRequest = App.ScreenHeight - 200,
            ItemTemplate = new DataTemplate(() =>
            {
                return new PreviewGallery(showExpiry);
            }),
            VerticalOptions = LayoutOptions.Center,
            BackgroundColor = Colors.Black,
            ItemsSource = list,
            SelectedIndex = CurrentIndex
        };
        // Type 2 hides share and delete, so only download stays visible.
        if (checkImageType == 2)
        {
            share.IsVisible = false;
            delete.IsVisible = false;
        }
        // When the viewer opens on an item after the first, the constructing thread is blocked for
        // 500 ms before the layout is assembled.
        if (CurrentIndex > 0)
        {
            Task.Delay(500).Wait();
        }
        stack1.Children.Add(image);
        stackButtonImage.Children.Add(download);
        stackButtonImage.Children.Add(share);
        stackButtonImage.Children.Add(delete);
        stack.Children.Add(stack1);
        stack.Children.Add(cardView);
        stack.Children.Add(stackButtonImage);
        Content = stack;
        // The close tap removes this page directly from App.Navigation instead of popping it.
        image.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(() =>
            {
                App.Navigation.RemovePage(this);
            })
        });
        // The page is removed after the delete flow finishes, whether the user cancelled, the
        // request failed or it succeeded.
        delete.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(async () =>
            {
                await Deleteicon_Clicked(list[cardView.SelectedIndex].Id);
                App.Navigation.RemovePage(this);
            })
        });
        // Download and share read the Attachment of the selected card at tap time, so they follow
        // the user's swipes.
        download.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(() =>
            {
                DownloadHelper.DownloadFile(list[cardView.SelectedIndex].Attachment);
            })
        });
        share.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(() =>
            {
                DependencyService.Get<IShareContent>().ShareString(list[cardView.SelectedIndex].Attachment);
            })
        });
    }

    /// <summary>
    /// This holds the hide endpoint chosen in the constructor, and the admin branch of the delete
    /// flow overwrites it with the admin delete URL.
    /// </summary>
    private string BaseUrl;
    /// <summary>
    /// This returns without doing anything if the user cancels the confirmation. Otherwise it shows
    /// a loading HUD, which is hidden after either branch or in the catch block.
    /// </summary>
    private async Task Deleteicon_Clicked(int id)
    {
        try
        {
            if (await UserDialogs.Instance.ConfirmAsync(new Controls.UserDialogs.Maui.ConfirmConfig()
            {
                Message = AppResource.DeleteWarning,
                OkText = AppResource.Delete,
                CancelText = AppResource.Cancel
            }))
            {
                UserDialogs.Instance.ShowLoading();
                var Get_HeaderModel = GenricHeaderSetting.SetHeader();
                // An admin whose AdminMemorableMomentsMenu.SelectedResidentId is -1 or 0 deletes
                // through DeleteGalleryByAdmin; every other case hides the item for the header's
                // user.
                if (GallaVikPreferences.GetIsAdmin() && (AdminMemorableMomentsMenu.SelectedResidentId == -1 || AdminMemorableMomentsMenu.SelectedResidentId == 0))
                {
                    BaseUrl = GallaVikPreferences.GetBaseUrl() + Domain.DeleteGalleryByAdmin;
                    GenericWrapper<ResponseModel.GenericMessageResponse> responseRes = new GenericWrapper<ResponseModel.GenericMessageResponse>();
                    responseRes = await ApiHandler.RestApi.Instance.GetWithGenericWrapper<GenericWrapper<ResponseModel.GenericMessageResponse>>(new ApiHandler.Get_API_Url().DeleteGalleryByAdmin(BaseUrl, id), true, Get_HeaderModel, responseRes);
                    // On success the server's message is shown as a toast and the reload flag is
                    // set; otherwise an alert shows the wrapper's DisplayMessage.
                    if (responseRes.StatusCode == GenericCodes.Success)
                    {
                        DependencyService.Get<IToast>().ShowToast(responseRes.Result.Message);
                        Constant.ReloadPage = true;
                    }
                    else
                    {
                        await DisplayAlert(AppResource.Alert, responseRes.DisplayMessage, GenericCodes.OkText);
                    }
                }
                else
                {
                    // This request sends the header's UserId and the id as a string. Any non-empty
                    // response counts as success, and an empty one shows no message.
                    string Get_Response = await ApiHandler.RestApi.Instance.GetAsyncData(new ApiHandler.Get_API_Url().HideGalleryForUser(BaseUrl, Get_HeaderModel.UserId, id.ToString()), true, Get_HeaderModel);
                    if (!string.IsNullOrEmpty(Get_Response))
                    {
                        DependencyService.Get<IToast>().ShowToast(AppResource.ImageDeleteSuccess);
                        Constant.ReloadPage = true;
                    }
                }
                UserDialogs.Instance.HideHud();

            }
        }
        catch (Exception)
        {
            // Any exception is swallowed here only to clear the HUD, and the tap handler still
            // removes the page afterwards.
            UserDialogs.Instance.HideHud();
        }
    }
}
