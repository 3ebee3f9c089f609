/*
 * Lets the property grid switch a bool without a dialog. The Modal style gives the row an editor
 * button, EditValue returns the opposite of the current value, and PaintValue draws a flat check
 * box in the value's small preview box.
 */
namespace PeltaLin.PropertyGrid.UITypeEditors
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;

    /// <summary>
    /// Shows a flag as a check box; the editor button switches it.
    /// </summary>
    public class BooleanFlagEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            // Anything that is not a true bool, null included, counts as false, so pressing the
            // button on null or a non-bool value stores true.
            return !(value is bool && (bool)value);
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            bool flag = e.Value is bool && (bool)e.Value;
            ControlPaint.DrawCheckBox(e.Graphics, e.Bounds, flag ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
        }
    }
}
