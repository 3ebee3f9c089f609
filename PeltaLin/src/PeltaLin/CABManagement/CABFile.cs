/*
 * Holds the path of one CAB file, serialized as the filePath attribute of a CABFile element and
 * chosen through a file-name editor in the property grid; ToString gives its display text.
 */
using PeltaLin.Actions;
using System.Drawing.Design;
using System.IO;
using System.Management;
using System.Windows.Forms.Design;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Resources;
namespace PeltaLin.CABManagement
{
    [XmlRoot("CABFile")]
    public class CABFile
    {
        public CABFile()
        { }

        [XmlAttribute("filePath")]
        [Editor(typeof(FileNameEditor), typeof(UITypeEditor))]
        [DisplayName("CAB File Path")]
        public string FilePath { get; set; }

        /// <summary>
        /// Shows one placeholder when no path is set and another if taking the file name throws.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(this.FilePath))
                return "<No CAB Selected...>";

            try
            {
                return Path.GetFileName(this.FilePath);
            }
            catch { return "<Invalid CAB Selected...>"; }
        }
    }
}
