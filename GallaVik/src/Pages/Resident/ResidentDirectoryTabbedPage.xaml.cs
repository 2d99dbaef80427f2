using System.CodeDom.Compiler;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;

namespace GallaVik.Pages.Resident;

[XamlFilePath("Pages\\Resident\\ResidentDirectoryTabbedPage.xaml")]
public class ResidentDirectoryTabbedPage : TabbedPage
{
	[GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
	private void InitializeComponent()
	{
		INameScope v = NameScope.GetNameScope(this);
		if (v == null)
		{
			v = new NameScope();
		}
		NameScope.SetNameScope(this, v);
	}

	public ResidentDirectoryTabbedPage()
	{
	}
}
