namespace Dialogs
{
	/// <summary>
	/// The about box: the one AboutDialog2 builds (its form is named "AboutDialog").
	/// </summary>
	internal class AboutDialog : AboutDialog2
	{
	}
}
