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
                panel.ShowEmbeddedView();
                panel.SetRootFolder(value as string);
                if (panel.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(panel.GetSelectedPath()))
                {
                    return panel.GetSelectedPath();
                }
            }
            return value;
        }
    }
}

namespace PeltaLin.ProjectBase
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;

    /// <summary>
    /// Picks a file of the project, as the target of a shortcut.
    /// </summary>
    public class ShortcutTargetPathUrlEditor : UITypeEditor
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
                panel.HideToolStrip();
                panel.SetRootFolder(value as string);
                if (panel.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(panel.GetSelectedEntryPath()))
                {
                    return panel.GetSelectedEntryPath();
                }
            }
            return value;
        }
    }
}
