/*
 * Base class whose ICustomTypeDescriptor implementation lets a PropertyGrid show or hide
 * properties and whole categories at run time. Per-name switches live in two lazily created
 * collections, PropertyCommands and CategoryCommands. EndInit seeds each from the reflected
 * properties while it is still empty, and HideProperty and ShowProperty change them afterwards.
 * GetProperties(attributes) rebuilds the list on every call, dropping the "Hidden" category and
 * anything switched off, and wraps each remaining property in a DynamicPropertyDescriptor; the
 * parameterless overload returns the last list built. The other descriptor queries go straight to
 * TypeDescriptor with custom descriptors bypassed, which keeps them from calling back into this
 * class.
 */
namespace PeltaLin.PropertyGrid.TypeDescriptors
{
    using System;
    using System.CodeDom;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    public class DynamicTypeDescriptor : ICustomTypeDescriptor, ISupportInitialize
    {
        /// <summary>
        /// Last list built by either GetProperties overload; because it is shared, the
        /// parameterless call returns whatever the filtered overload produced most recently.
        /// </summary>
        private PropertyDescriptorCollection dynamicProps;

        #region Tricks
        private PropertyCommandCollection _PropertyCommands;
        private CategoryCommandCollection _CategoryCommands;
        #endregion

        public DynamicTypeDescriptor()
        {

        }

        #region Tricks
        /// Dirty trick for an otherwise hidden, but serialized 
        /// property to make PropertyGrid.SelectedObject serialization 
        /// support this feature
        [XmlIgnore]
        [CategoryAttribute("Property Control")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyCommandCollection PropertyCommands
        {
            get
            {
                // Created on first access, so callers never see null.
                if (_PropertyCommands == null)
                {
                    _PropertyCommands = new PropertyCommandCollection();
                }
                return _PropertyCommands;
            }
        }

        [CategoryAttribute("Property Control")]
        [XmlIgnore]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CategoryCommandCollection CategoryCommands
        {
            get
            {
                if (_CategoryCommands == null)
                {
                    _CategoryCommands = new CategoryCommandCollection();
                }
                return _CategoryCommands;
            }
        }

        // This method tells the PropertyGrid to serialize these two 
        // properties even though they are "hidden" attributes
        public bool ShouldSerializePropertyCommands()
        {
            return true;
        }
        public bool ShouldSerializeCategoryCommands()
        {
            return true;
        }

        /// Fills the PropertyCommands Collection of the DynamicTypeDescriptor 
        /// with a PropertyCommand for each one of our public properties not marked as Hidden 
        protected void FillPropCommColl()
        {
            // Reads this instance's properties with the custom descriptor bypassed, so current
            // visibility settings do not affect which commands are created.
            PropertyDescriptorCollection myProps = TypeDescriptor.GetProperties(this, true);
            foreach (PropertyDescriptor prop in myProps)
            {
                // Design-time-only, non-browsable and "Hidden" properties get no command.
                if ((!prop.DesignTimeOnly) && (prop.IsBrowsable) && (prop.Category != "Hidden"))
                {
                    PropertyCommand pc =
                        new PropertyCommand(prop.Name, prop.IsBrowsable, prop.IsReadOnly);
                    PropertyCommands.Add(pc);
                }
            }
            PropertyCommands.SortName();
        }

        protected void FillCatCommColl()
        {
            PropertyDescriptorCollection myProps = TypeDescriptor.GetProperties(this, true);
            foreach (PropertyDescriptor prop in myProps)
            {
                if ((!prop.DesignTimeOnly) && (prop.IsBrowsable) && (prop.Category != "Hidden"))
                {
                    CategoryCommand cc = new CategoryCommand(prop.Category, true);
                    // Adds a category only when the collection's IndexOf does not already report
                    // it.
                    if (CategoryCommands.IndexOf(cc) < 0)
                    {
                        CategoryCommands.Add(cc);
                    }
                }
            }
            CategoryCommands.SortName();
        }

        #endregion

        #region ISupportInitialize memebers

        public virtual void BeginInit()
        {
        }
        public virtual void EndInit()
        {
            // Seeds each collection only when it is empty, so commands already loaded, or added by
            // HideProperty before EndInit, are kept and no others are added; a property without a
            // command is still treated as visible by GetProperties.
            if (this.PropertyCommands.Count == 0)
                FillPropCommColl();
            if (this.CategoryCommands.Count == 0)
                FillCatCommColl();
        }
        #endregion

        #region Methods to retrieve properties
        public PropertyCommand[] GetPropertyCommands()
        {
            // Unlike FillPropCommColl this covers every property, Hidden and non-browsable ones
            // too, and returns a fresh array without touching PropertyCommands.
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this, true);
            PropertyCommand[] pca = new PropertyCommand[props.Count];
            for (int i = 0; i < props.Count; i++)
            {
                pca[i] = new PropertyCommand(props[i].Name, props[i].IsBrowsable, props[i].IsReadOnly);
            }
            return pca;
        }
        #endregion

        #region Default interface tasks

        /// <summary>
        /// Returns the text unchanged; virtual, so a subclass can supply other text.
        /// </summary>
        public virtual string GetLocalizedName(string Name)
        {
            return Name;
        }
        public virtual string GetLocalizedDescription(string Description)
        {
            return Description;
        }
        #endregion

        #region Help Methods for setting explicit properties (hiding, make it readonly and more)
        public void HideProperty(string name)
        {
            // Creates a command when none exists, so a property can be hidden even if EndInit
            // never listed it.
            if (PropertyCommands.GetProperty(name) == null)
            {
                PropertyCommands.Add(new PropertyCommand(name, false, false));
            }
            PropertyCommands.GetProperty(name).Visible = false;
        }

        public void ShowProperty(string name)
        {
            // Without a command the property is already shown by GetProperties, so there is
            // nothing to change.
            if (PropertyCommands.GetProperty(name) != null)
            {
                PropertyCommands.GetProperty(name).Visible = true;
            }
        }
        #endregion
        #region ICutomTypeDescriptor members
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Checks if the current process is an IDE process
        /// </summary>
        /// <returns></returns>
        public static bool IsInDesignMode()
        {
            // Case-insensitive test for "devenv.exe" anywhere in the running executable's path;
            // true makes GetProperties(attributes) return the properties unfiltered.
            if (Application.ExecutablePath.ToLower().IndexOf("devenv.exe") > -1)
            {
                return true;
            }
            return false;
        }
        #endregion


        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (!IsInDesignMode())
            {
                // Rebuilt on every call, so changes made by HideProperty or ShowProperty appear at
                // the next refresh.
                PropertyDescriptorCollection refreshed = TypeDescriptor.GetProperties(this, attributes, true);
                dynamicProps = new PropertyDescriptorCollection(null);
                foreach (PropertyDescriptor pdesc in refreshed)
                {
                    if (pdesc.Category != "Hidden")
                    {
                        // Called before the visibility checks for this property, so command
                        // changes an override makes for it apply in this same pass.
                        UpdateDynamicPropertyDescriptor(pdesc.Name);
                        // A property or category with no command counts as visible; one that has a
                        // command must have Visible set.
                        if (this.PropertyCommands.GetProperty(pdesc.Name) == null || this.PropertyCommands.GetProperty(pdesc.Name).Visible)
                        {
                            if (this.CategoryCommands.GetCategory(pdesc.Category) == null || this.CategoryCommands.GetCategory(pdesc.Category).Visible)
                            {
                                dynamicProps.Add(new DynamicPropertyDescriptor(this, pdesc));
                            }
                        }
                    }
                }
                return dynamicProps;
            }
            else
            {
                // Inside that process the plain properties are returned and dynamicProps keeps its
                // previous value.
                return TypeDescriptor.GetProperties(this, attributes, true);
            }
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // Built once and cached, with no Hidden or visibility filtering, so until the filtered
            // overload runs this returns every property wrapped.
            if (dynamicProps == null)
            {
                PropertyDescriptorCollection refreshed = TypeDescriptor.GetProperties(this, true);
                dynamicProps = new PropertyDescriptorCollection(null);
                foreach (PropertyDescriptor pdesc in refreshed)
                {
                    dynamicProps.Add(new DynamicPropertyDescriptor(this, pdesc));
                }
            }
            return dynamicProps;
        }
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every descriptor's owner is this object itself.
            return this;
        }

        public virtual void UpdateDynamicPropertyDescriptor(string name)
        {

        }
    }
}
