/*
 * Name and visibility switch for one property-grid category; DynamicTypeDescriptor leaves out a
 * category's properties when its command has Visible set to false. The name is fixed at
 * construction, and ToString returns it for display.
 */
namespace PeltaLin.PropertyGrid.TypeDescriptors
{
    using System.ComponentModel;

    [System.ComponentModel.TypeConverterAttribute(typeof(CategoryCommandConverter))]
    public class CategoryCommand
    {
        private string _name = "";
        /// <summary>
        /// A category starts visible unless a constructor says otherwise.
        /// </summary>
        private bool _visible = true;

        public CategoryCommand()
        {

        }
        public CategoryCommand(string Name)
        {
            _name = Name;
        }
        public CategoryCommand(string Name, bool Visible)
        {
            _name = Name;
            _visible = Visible;
        }


        [Category("Visibility")]
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }

        }
        [Category("Category Name")]
        public string Name
        {
            get { return _name; }
        }

        public override string ToString()
        {
            return Name;
        }


    }
}
