/*
 * Fixed English texts for the shortcuts form and the file browser; as constants they are compiled
 * into each caller.
 */
namespace PeltaLin.Workspace.Properties
{
    internal static class Resources
    {
        public const string FavoritesForm_FavoritesForm_Favorites = "Shortcuts";
        public const string FavoritesForm_OnAddButtonClick_New_shortcut = "New shortcut.lnk";
        public const string FileBrowser_FileBrowser_Browse_Shortcut = "Browse the shortcuts of the project";
    }
}
