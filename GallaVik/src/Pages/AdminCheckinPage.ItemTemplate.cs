/*
 * Sets up the admin check-in page and a template that builds its list item cells.
 */
using GallaVik.CustomeLayout;

namespace GallaVik.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AdminCheckinPage : ContentPage
{
	/// <summary>
	/// The factory runs once per item, so each row gets its own new cell.
	/// </summary>
	private DataTemplate CheckinItemTemplate { get; } = new DataTemplate(() => new AdminCheckinViewcell());

	public AdminCheckinPage()
	{
		InitializeComponent();
	}
}
