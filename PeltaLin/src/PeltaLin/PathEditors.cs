/*
 * Property-grid editors that open PackageFilesPanel as a modal dialog to choose a path. EditValue
 * runs a fixed sequence: show the buttons, call Prepare, set the root from the current value, show
 * the dialog, then call GetPicked. The shortcut-target subclass overrides both hooks, hiding the
 * tool strip and returning the selected entry's path instead of the selected folder. When the
 * dialog is cancelled or nothing is picked, the current value is kept.
 */
namespace PeltaLin
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;

    /// <summary>
    /// Picks a device folder of the project with PackageFilesPanel as a dialog.
    /// </summary>
    public class DestinationPathEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (PackageFilesPanel panel = new PackageFilesPanel())
            {
                panel.SetButtonsVisible(true);
                Prepare(panel);
                // A value that is not a string is passed on as null.
                panel.SetRootFolder(value as string);
                // GetPicked runs twice, once here and once for the return value. An empty pick is
                // treated like Cancel.
                if (panel.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(GetPicked(panel)))
                {
                    return GetPicked(panel);
                }
            }
            return value;
        }

        protected virtual void Prepare(PackageFilesPanel panel)
        {
            panel.ShowEmbeddedView();
        }

        protected virtual string GetPicked(PackageFilesPanel panel)
        {
            return panel.GetSelectedPath();
        }
    }
}

namespace PeltaLin.ProjectBase
{
    /// <summary>
    /// Picks a file of the project, as the target of a shortcut.
    /// </summary>
    public class ShortcutTargetPathUrlEditor : DestinationPathEditor
    {
        protected override void Prepare(PackageFilesPanel panel)
        {
            panel.HideToolStrip();
        }

        protected override string GetPicked(PackageFilesPanel panel)
        {
            return panel.GetSelectedEntryPath();
        }
    }
}
