/*
 * Builds a provider and application-name string from a binary package file by reading header
 * fields at fixed offsets, and otherwise runs an external tool on the file and reads one XML
 * attribute from its output. ReadFileInfo is the entry point: it tries ReadFileStrings first and
 * calls ReadXmlAttributeViaTool only when that result is blank. Both readers swallow every
 * exception, so a failure shows up only as empty or blank text rather than an error.
 */
using System;

internal sealed class FileInfoReader {
    public FileInfoReader() {
    }
    /// <summary>
    /// Format errors are thrown as ArgumentException but caught by the outer handler, so failures
    /// still reach the final join, using whichever strings were set (empty by default).
    /// </summary>
    public static string ReadFileStrings(string path) {
        short flags;
        short cabVersion;
        byte reserveByte;
        int dataOffset;
        short providerLength;
        short providerOffset;
        short appNameLength;
        short appNameOffset;
        string appName;
        string provider;
        appName = string.Empty;
        provider = string.Empty;
        try {
            if (System.IO.File.Exists(path)) {
                System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                try {
                    System.IO.BinaryReader reader;
                    reader = new System.IO.BinaryReader(stream);
                    // Reads four bytes one at a time as a signature; on a mismatch no fields are
                    // read and both strings stay empty.
                    if (((stream.ReadByte() == 77 && stream.ReadByte() == 83) && stream.ReadByte() == 67) && stream.ReadByte() == 70) {
                        stream.Seek(24L, System.IO.SeekOrigin.Begin);
                        cabVersion = reader.ReadInt16();
                        // Only one header version value is accepted; any other aborts parsing
                        // through the exception.
                        if (cabVersion != 259) {
                            throw new System.ArgumentException(StringTable.Get(468034796));
                        }
                        stream.Seek(30L, System.IO.SeekOrigin.Begin);
                        // The flag value decides how many bytes to skip before the 32-bit offset
                        // field: 0 skips 4 bytes, 4 skips 7 and then requires the next byte to be
                        // zero, and any other value aborts.
                        flags = reader.ReadInt16();
                        if (flags == 0) {
                            stream.Seek(4L, System.IO.SeekOrigin.Current);
                        }
                        else {
                            if (flags == 4) {
                                stream.Seek(7L, System.IO.SeekOrigin.Current);
                                reserveByte = ((byte) (stream.ReadByte()));
                                if (reserveByte != 0) {
                                    throw new System.ArgumentException(StringTable.Get(468034821));
                                }
                            }
                            else {
                                throw new System.ArgumentException(StringTable.Get(468034844));
                            }
                        }
                        // The stored offset is taken relative to byte 8, so a stored value of 100
                        // moves the stream to absolute byte 108; every string offset below is
                        // relative to this position.
                        dataOffset = (reader.ReadInt32() + 8);
                        stream.Seek(dataOffset, System.IO.SeekOrigin.Begin);
                        // A second four-byte signature must appear at that position before the
                        // name table is read.
                        if (((reader.ReadByte() != 77 || reader.ReadByte() != 83) || reader.ReadByte() != 67) || reader.ReadByte() != 69) {
                            throw new System.ArgumentException(StringTable.Get(468034875));
                        }
                        // Skips 80 bytes past the signature to the two offset and length pairs for
                        // the application name and the provider.
                        stream.Seek(80L, System.IO.SeekOrigin.Current);
                        appNameOffset = reader.ReadInt16();
                        appNameLength = reader.ReadInt16();
                        providerOffset = reader.ReadInt16();
                        providerLength = reader.ReadInt16();
                        stream.Seek((dataOffset + appNameOffset), System.IO.SeekOrigin.Begin);
                        // The stored length counts a trailing terminator, so one byte fewer is
                        // read: a length of 6 yields 5 ASCII characters. A length of 0 gives a
                        // count of -1, which makes ReadBytes throw and leaves the string empty.
                        appName = System.Text.Encoding.ASCII.GetString(reader.ReadBytes((appNameLength - 1)));
                        stream.Seek((dataOffset + providerOffset), System.IO.SeekOrigin.Begin);
                        provider = System.Text.Encoding.ASCII.GetString(reader.ReadBytes((providerLength - 1)));
                    }
                    reader.Close();
                    stream.Close();
                }
                finally {
                    if ((stream != null)) {
                        stream.Dispose();
                    }
                }
            }
        }
        catch (System.Exception) {
        }
        // Joins provider and application name with a separator from StringTable, then removes
        // every occurrence of another table string from the whole result.
        return (provider + (StringTable.Get(468044453) + appName)).Replace(StringTable.Get(468034901), string.Empty);
    }
    /// <summary>
    /// Runs an external program that writes an XML file into the temp directory, then reads one
    /// attribute from a selected element; the output file is deleted in the finally block whether
    /// or not parsing succeeded.
    /// </summary>
    public static string ReadXmlAttributeViaTool(string path) {
        string result;
        string outputPath;
        result = string.Empty;
        outputPath = string.Empty;
        try {
            {
                if (System.IO.File.Exists(path)) {
                    string tempDir;
                    tempDir = System.IO.Path.GetTempPath();
                    tempDir = tempDir.Trim();
                    // The trailing directory separator is stripped before the temp path is
                    // formatted into the tool's arguments.
                    if (tempDir.EndsWith(new string(System.IO.Path.DirectorySeparatorChar, 1))) {
                        tempDir = tempDir.Remove((tempDir.Length - 1), 1);
                    }
                    System.Diagnostics.ProcessStartInfo startInfo;
                    startInfo = new System.Diagnostics.ProcessStartInfo();
                    startInfo.FileName = StringTable.Get(468034909);
                    startInfo.Arguments = string.Format(StringTable.Get(468034926), path, tempDir);
                    startInfo.CreateNoWindow = true;
                    startInfo.UseShellExecute = false;
                    System.Diagnostics.Process process;
                    process = System.Diagnostics.Process.Start(startInfo);
                    // Waits at most 500 ms; the output file is checked even if the tool has not
                    // finished, in which case it may be missing and the result stays empty.
                    process.WaitForExit(500);
                    process.Dispose();
                    outputPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), StringTable.Get(468034960));
                    if (System.IO.File.Exists(outputPath)) {
                        try {
                            System.Xml.XmlDocument document;
                            document = new System.Xml.XmlDocument();
                            // A null resolver stops the loader from fetching external entities or
                            // DTDs referenced by the output file.
                            document.XmlResolver = null;
                            document.Load(outputPath);
                            System.Xml.XmlNode node;
                            node = document.SelectSingleNode(StringTable.Get(468034977));
                            if ((node != null)) {
                                System.Xml.XmlElement element;
                                element = (node as System.Xml.XmlElement);
                                // The attribute is returned only when the selected node is an
                                // element that has it; otherwise result stays empty.
                                if ((((element != null) && element.HasAttribute(StringTable.Get(468035058))))) {
                                    result = element.Attributes[StringTable.Get(468035058)].Value;
                                }
                            }
                        }
                        catch (System.Exception) {
                        }
                    }
                }
            }
        }
        catch (System.Exception) {
        }
        finally {
            // outputPath is still empty if the input file did not exist or the tool failed to
            // start, and File.Exists returns false for an empty path, so nothing is deleted then.
            if (System.IO.File.Exists(outputPath)) {
                System.IO.File.Delete(outputPath);
            }
        }
        return result;
    }
    public static string ReadFileInfo(string path) {
        string result;
        result = string.Empty;
        try {
            result = FileInfoReader.ReadFileStrings(path);
            // A null, empty or whitespace-only result triggers the tool-based fallback; any
            // exception in either step yields an empty string.
            if (string.IsNullOrEmpty(result) || result.Trim().Length == 0) {
                result = FileInfoReader.ReadXmlAttributeViaTool(path);
            }
        }
        catch (System.Exception) {
            result = string.Empty;
        }
        return result;
    }
}
