/*
 * Attribute that records an enumeration type; the constructor rejects any other type with
 * ArgumentException, so EnumType is always an enum.
 */
namespace PeltaLin.PropertyGrid.UITypeEditors
{
    using System;

    public sealed class WrappedEnumAttribute : System.Attribute
    {
        private System.Type enumType;

        public WrappedEnumAttribute(System.Type enumType)
        {
            // A null argument throws NullReferenceException here.
            if (enumType.IsEnum)
            {
                this.enumType = enumType;
            }
            else
            {
                throw new System.ArgumentException("The specified type is not an Enumeration.", "enumType");
            }
        }

        public System.Type EnumType
        {
            get
            {
                return this.enumType;
            }
        }
    }
}
