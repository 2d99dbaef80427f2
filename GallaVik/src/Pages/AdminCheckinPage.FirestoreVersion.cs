/*
 * Part of a MAUI content page that takes a SavedCompanyName navigation query parameter, builds its
 * layout from markup in the constructor, and can supply a list item template whose rows are
 * AdminCheckinViewcell instances.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Mopups.Services;
using static GallaVik.MainPage;
using Microsoft.Maui.Storage;
using System.ComponentModel;
using Plugin.Firebase.Firestore;
using Firebase.Firestore;
using Plugin.CloudFirestore;
using GallaVik.DataService;
using TimeZoneConverter;
using GallaVik.Model;
using GallaVik.PopupPages;
using GallaVik.Classes;
using Plugin.CloudFirestore.Converters.Implementation;
using GallaVik.CustomeLayout;
using static GallaVik.CustomeLayout.AdminCheckinViewcell;
namespace GallaVik.Pages;

[QueryProperty("SavedCompanyName", "SavedCompanyName")]
public partial class AdminCheckinPage : ContentPage, INotifyPropertyChanged
{
    public AdminCheckinPage()
	{
		// Builds the markup-defined layout, so named elements are null until this call has run.
		InitializeComponent();
	}

    private DataTemplate CreateCheckinItemTemplate()
    {
        // The factory runs once per displayed item, so each row gets its own cell instance instead
        // of sharing one.
        return new DataTemplate(() => new AdminCheckinViewcell());
    }
}
