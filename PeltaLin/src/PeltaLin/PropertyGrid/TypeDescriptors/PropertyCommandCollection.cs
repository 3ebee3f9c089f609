/*
 * Lists of property and category commands, looked up and sorted by Name, plus
 * DynamicPropertyDescriptor. The descriptor passes value access to a wrapped descriptor and takes
 * its display name, description and read-only state from its owning DynamicTypeDescriptor. It
 * looks up that read-only state in the owner's PropertyCommands.
 */
namespace PeltaLin.PropertyGrid.TypeDescriptors
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public class PropertyCommandCollection : List<PropertyCommand>
    {
        public PropertyCommand GetProperty(string name)
        {
            // Find returns the first match when names repeat, and the type's default when none
            // matches.
            return Find(delegate(PropertyCommand command) { return command.Name == name; });
        }

        public void SortName()
        {
            // string.Compare is culture-sensitive and sorts null names first.
            Sort(delegate(PropertyCommand a, PropertyCommand b) { return string.Compare(a.Name, b.Name); });
        }
    }

    public class CategoryCommandCollection : List<CategoryCommand>
    {
        public CategoryCommand GetCategory(string name)
        {
            return Find(delegate(CategoryCommand command) { return command.Name == name; });
        }

        /// <summary>
        /// Categories are matched by name.
        /// </summary>
        public new int IndexOf(CategoryCommand category)
        {
            // This hides List.IndexOf only when it is called through a CategoryCommandCollection
            // reference; through a List<CategoryCommand> reference the base equality lookup runs
            // instead. A null argument throws as soon as the list holds an item.
            return FindIndex(delegate(CategoryCommand command) { return command.Name == category.Name; });
        }

        public void SortName()
        {
            Sort(delegate(CategoryCommand a, CategoryCommand b) { return string.Compare(a.Name, b.Name); });
        }
    }

    public class PropertyCommandConverter : ExpandableObjectConverter
    {
    }

    public class CategoryCommandConverter : ExpandableObjectConverter
    {
    }

    /// <summary>
    /// Wraps a property of a DynamicTypeDescriptor: its owner gives the display name, the
    /// description and the read-only state.
    /// </summary>
    public class DynamicPropertyDescriptor : PropertyDescriptor
    {
        private readonly DynamicTypeDescriptor owner;
        private readonly PropertyDescriptor inner;

        /// <summary>
        /// The base(inner) call copies the wrapped property's name and attributes.
        /// </summary>
        public DynamicPropertyDescriptor(DynamicTypeDescriptor owner, PropertyDescriptor inner)
            : base(inner)
        {
            this.owner = owner;
            this.inner = inner;
        }

        public override string DisplayName
        {
            get
            {
                string name = owner.GetLocalizedName(Name);
                // When the owner returns the property's own name, as for the untranslated
                // "TargetPlatform", the inner display name is used instead, such as "Target
                // Platform" from the DisplayName attribute.
                return name == Name ? inner.DisplayName : name;
            }
        }

        public override string Description
        {
            get
            {
                string description = owner.GetLocalizedDescription(Name);
                // An empty localized description, or one equal to the name, falls back to the
                // attribute text.
                return string.IsNullOrEmpty(description) || description == Name ? inner.Description : description;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                PropertyCommand command = owner.PropertyCommands.GetProperty(Name);
                // A matching command overrides the inner state both ways, so a get-only property
                // whose command has ReadOnly set to false is shown as writable.
                return command != null ? command.ReadOnly : inner.IsReadOnly;
            }
        }

        public override Type ComponentType { get { return inner.ComponentType; } }
        public override Type PropertyType { get { return inner.PropertyType; } }
        public override bool CanResetValue(object component) { return inner.CanResetValue(component); }
        /// <summary>
        /// Reading and writing values goes straight to the wrapped descriptor; only the display
        /// metadata changes.
        /// </summary>
        public override object GetValue(object component) { return inner.GetValue(component); }
        public override void ResetValue(object component) { inner.ResetValue(component); }
        public override void SetValue(object component, object value) { inner.SetValue(component, value); }
        public override bool ShouldSerializeValue(object component) { return inner.ShouldSerializeValue(component); }
    }
}
