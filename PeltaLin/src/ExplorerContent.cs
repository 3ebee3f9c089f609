using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// The view docked at the bottom of the main window, hidden until used.
/// </summary>
public sealed class ExplorerContent : DockContent
{
}
