namespace PeltaLin.Actions
{
    using System.ComponentModel;
    using System.Xml.Serialization;
    using PeltaLin.DevicePlatformManagement;
    using PeltaLin.PropertyGrid.TypeDescriptors;

    public enum ActionId
    {
        FileCopy = 1
    }

    public enum FileCopyCondition
    {
        CopyAlways = 0,
        CopyIfNotExists = 1,
        CopyIfNewer = 2
    }

    /// <summary>
    /// One step of the installation on the device; each action gives one line of the package
    /// configuration text.
    /// </summary>
    [XmlInclude(typeof(FileCopyAction))]
    public abstract class Action : DynamicTypeDescriptor
    {
        [Browsable(false)]
        [XmlIgnore]
        public abstract string DisplayName { get; }

        [Browsable(false)]
        [XmlIgnore]
        public abstract string ResourceLocation { get; }

        [DisplayName("Target Platform")]
        [Description("The device platform the action runs on.")]
        public DevicePlatform TargetPlatform { get; set; }

        internal abstract string GetLineText(int index);
    }
}
