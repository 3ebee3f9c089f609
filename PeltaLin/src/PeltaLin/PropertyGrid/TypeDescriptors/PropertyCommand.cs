/*
 * Per-property switch record: a fixed name plus Visible and ReadOnly flags, defaulting to visible
 * and writable. DynamicTypeDescriptor looks commands up by name and leaves out properties whose
 * command is not Visible; ToString returns the name for display.
 */
namespace PeltaLin.PropertyGrid.TypeDescriptors
{
    using System.ComponentModel;

    [TypeConverterAttribute(typeof(PropertyCommandConverter))]
    public class PropertyCommand
    {
        private bool _readonly;
        private bool _visible = true;
        private string _name = "";

        public PropertyCommand()
        {

        }
        public PropertyCommand(string Name)
        {
            _name = Name;
        }
        public PropertyCommand(string Name, bool Visible, bool ReadOnly)
        {
            _name = Name;
            _visible = Visible;
            _readonly = ReadOnly;
        }

        [Category("Property Name")]
        public string Name
        {
            // No setter; the name can be given only through a constructor.
            get { return _name; }
        }
        [Category("Visibility")]
        public bool ReadOnly
        {
            get { return _readonly; }
            set { _readonly = value; }

        }
        [Category("Visibility")]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }

        }

        public override string ToString()
        {
            return Name;
        }
    }
}
