/*
 * Loads and stores one encoded license file kept in three data folders: all users, roaming user
 * and local user. GetLicense reads the copies through ReadLicenseText, which decodes each with the
 * native GetData call and picks one by last write time, then builds an ActivationLicense from the
 * text. SaveLicense goes the other way: it takes ActivationLicense.ToString, encodes it once, and
 * WriteLicenseFiles writes those bytes to all three folders with one shared write time. The static
 * helpers give a machine fingerprint, check an XML signature against an embedded RSA key, and test
 * a value against a revocation list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

internal sealed class ActivationLicenseProvider : LicenseProvider
{
        [DllImport("packagemanager.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GetInitializationInfo(StringBuilder fileName, StringBuilder itemName);

        /// <summary>
        /// When decode is true the input is decoded, otherwise it is encoded. outputLength receives
        /// the byte count produced, and every call here passes a 4096-byte capacity.
        /// </summary>
        [DllImport("packagemanager.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GetData(IntPtr input, IntPtr output, bool decode, int inputLength, ref int outputLength, int outputCapacity);

        [DllImport("packagemanager.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GetData(byte[] input, byte[] output, bool decode, int inputLength, ref int outputLength, int outputCapacity);

        readonly string dataFolderName = "Packager_Mobile";

        public ActivationLicenseProvider()
        {
        }

        /// <summary>
        /// Selection starts from the all-users copy. Roaming replaces it if the current choice is
        /// empty, or if roaming is non-empty and newer than all-users. Local then replaces the
        /// result if that is empty, or if local is non-empty and newer than roaming.
        /// WriteLicenseFiles gives all three files one write time, so equal times keep the
        /// all-users copy. Example: all-users 10:00, roaming 11:00, local 10:30 returns roaming.
        /// </summary>
        internal string ReadLicenseText(string aReferenceFile)
        {
            string fileName = string.Empty;
            string licenseContents = string.Empty;
            DateTime localLastWriteTime = DateTime.MinValue;

            fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), dataFolderName);
            fileName = Path.Combine(fileName, aReferenceFile);
            DateTime localLastWriteTimeAll = DateTime.MinValue;
            string licenseContentsAll = ReadFileWithTimestamp(fileName, out localLastWriteTimeAll);

            fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), dataFolderName);
            fileName = Path.Combine(fileName, aReferenceFile);
            DateTime localLastWriteTimeRoaming = DateTime.MinValue;
            string licenseContentsRoaming = ReadFileWithTimestamp(fileName, out localLastWriteTimeRoaming);

            fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), dataFolderName);
            fileName = Path.Combine(fileName, aReferenceFile);
            DateTime localLastWriteTimeLocal = DateTime.MinValue;
            string licenseContentsLocal = ReadFileWithTimestamp(fileName, out localLastWriteTimeLocal);

            licenseContents = licenseContentsAll;
            if (string.IsNullOrEmpty(licenseContents) || (!string.IsNullOrEmpty(licenseContentsRoaming) && localLastWriteTimeRoaming > localLastWriteTimeAll))
                licenseContents = licenseContentsRoaming;
            // Local is compared with the roaming time, not with the time of whichever copy was
            // chosen above.
            if (string.IsNullOrEmpty(licenseContents) || (!string.IsNullOrEmpty(licenseContentsLocal) && localLastWriteTimeLocal > localLastWriteTimeRoaming))
                licenseContents = licenseContentsLocal;
            return licenseContents;
        }

        /// <summary>
        /// Returns empty text when the file is missing or unreadable, when it is longer than 4096
        /// bytes (CopyTo throws), or when decoding fails. The timestamp is still taken in the
        /// finally block, and FileInfo gives a fixed earliest file time rather than throwing for a
        /// missing file.
        /// </summary>
        internal string ReadFileWithTimestamp(string filePath, out DateTime outvalue)
        {
            FileStream fs = null;
            BinaryReader br = null;
            string licenseContents = string.Empty;
            outvalue = DateTime.MinValue;

            try
            {
                // Read license from file system
                if (File.Exists(filePath))
                {
                    fs = new FileStream(filePath, FileMode.Open);
                    br = new BinaryReader(fs);
                    byte[] encodedData = br.ReadBytes((int)fs.Length);
                    // decrypt license key
                    byte[] dataBuffer = new byte[4096];
                    byte[] licContent = new byte[4096];
                    encodedData.CopyTo(dataBuffer, 0);
                    int licContentLen = 0;

                    // Decoded bytes are read as ASCII, so the stored text has to be ASCII XML.
                    if (GetData(dataBuffer, licContent, true, encodedData.Length, ref licContentLen, 4096))
                        licenseContents = Encoding.ASCII.GetString(licContent, 0, licContentLen);
                }
            }
            catch
            {
                licenseContents = string.Empty;
            }
            finally
            {
                if (br != null) br.Close();
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                try
                {
                    outvalue = new FileInfo(filePath).LastWriteTimeUtc;
                }
                catch
                {
                }
            }
            return licenseContents;
        }

        /// <summary>
        /// Encodes once, then writes the all-users, roaming and local copies in that order. res is
        /// true when at least one write succeeded. Contents over 4096 ASCII bytes make CopyTo throw
        /// outside any catch, so the exception reaches the caller.
        /// </summary>
        internal bool WriteLicenseFiles(string contents, string aReferenceFile, bool overwrite)
        {
            // Captured before any write so that all three files end with the same last write time,
            // which ReadLicenseText relies on when comparing them.
            DateTime oldtimestamp = DateTime.Now;
            bool res = false;
            byte[] dataBuffer = new byte[4096];
            byte[] encodedData = new byte[4096];
            byte[] licContent = Encoding.ASCII.GetBytes(contents);
            licContent.CopyTo(dataBuffer, 0);
            int encodedDataLen = 0;
            bool encoded = GetData(dataBuffer, encodedData, false, licContent.Length, ref encodedDataLen, 4096);
            if (encoded && encodedDataLen > 0)
            {
                string localFile = string.Empty;
                localFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), dataFolderName);
                localFile = Path.Combine(localFile, aReferenceFile);
                try
                {
                    res = WriteFile(localFile, overwrite, encodedData, encodedDataLen);
                    ResetTimestamp(localFile, oldtimestamp);
                }
                catch
                {
                }

                string roamingFile = string.Empty;
                roamingFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), dataFolderName);
                roamingFile = Path.Combine(roamingFile, aReferenceFile);
                bool res2;
                try
                {
                    try
                    {
                        // Copying the all-users file is the only step that creates the per-user
                        // folder, since WriteFile never creates folders. Without the all-users
                        // file, a missing folder makes the later write return false.
                        if (File.Exists(localFile) && !File.Exists(roamingFile))
                        {
                            if (!Directory.Exists(Path.GetDirectoryName(roamingFile)))
                                Directory.CreateDirectory(Path.GetDirectoryName(roamingFile));

                            File.Copy(localFile, roamingFile);
                        }
                    }
                    catch
                    {
                    }
                    res2 = WriteFile(roamingFile, overwrite, encodedData, encodedDataLen);
                    if (!res)
                        res = res2;
                    ResetTimestamp(roamingFile, oldtimestamp);
                }
                catch
                {
                }

                string localAppFile = string.Empty;
                localAppFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), dataFolderName);
                localAppFile = Path.Combine(localAppFile, aReferenceFile);
                try
                {
                    try
                    {
                        if (File.Exists(localFile) && !File.Exists(localAppFile))
                        {
                            if (!Directory.Exists(Path.GetDirectoryName(localAppFile)))
                                Directory.CreateDirectory(Path.GetDirectoryName(localAppFile));

                            File.Copy(localFile, localAppFile);
                        }
                    }
                    catch
                    {
                    }
                    bool res3 = WriteFile(localAppFile, overwrite, encodedData, encodedDataLen);
                    if (!res)
                        res = res3;
                    ResetTimestamp(localAppFile, oldtimestamp);
                }
                catch
                {
                }
            }
            return res;
        }

        void ResetTimestamp(string aFile, DateTime adate)
        {
            try
            {
                File.SetLastWriteTime(aFile, adate);
            }
            catch
            {
            }
        }

        /// <summary>
        /// When File.Create succeeds, overwrite is forced to true so the new empty file gets
        /// filled. For a file that already existed with overwrite false, CreateNew throws, the
        /// catch swallows it, and false is returned.
        /// </summary>
        bool WriteFile(string filePath, bool overwrite, byte[] data, int dataLength)
        {
            bool up = false;
            if (!File.Exists(filePath))
            {
                try
                {
                    using (FileStream fs2 = File.Create(filePath))
                    {
                        fs2.Close();
                    }
                    overwrite = true;
                }
                catch { }
            }

            FileMode fm = FileMode.OpenOrCreate;
            if (!overwrite)
                fm = FileMode.CreateNew;

            if (File.Exists(filePath))
            {
                FileStream os = null;
                BinaryWriter bw = null;
                try
                {
                    os = new FileStream(filePath, fm, FileAccess.Write);
                    bw = new BinaryWriter(os);
                    // Write license to file system
                    bw.Write(data, 0, dataLength);
                    bw.Flush();
                    // OpenOrCreate does not truncate. Replacing 900 old bytes with 600 new ones
                    // would leave 300 stale bytes without this call.
                    bw.BaseStream.SetLength(dataLength);
                    up = true;
                }
                catch { }
                finally
                {
                    if (bw != null) bw.Close();
                    if (os != null)
                    {
                        os.Close();
                        os.Dispose();
                    }
                }
            }
            return up;
        }

       internal bool SaveLicenseDefault(ActivationLicense aLicense)
        {
            return SaveLicense(aLicense, true);
        }

       /// <summary>
       /// aAllUsers reaches WriteFile as its overwrite flag. Returns true whenever
       /// WriteLicenseFiles does not throw, whatever it returns. A Missing status, including the
       /// one GetStatus reports for a revoked license, writes nothing.
       /// </summary>
       internal bool SaveLicense(ActivationLicense aLicense, bool aAllUsers)
        {

            if (aLicense.GetStatus() == LicenseFault.Missing)
                return false;

            try
            {
                WriteLicenseFiles(aLicense.ToString(), GetReferenceFileName(), aAllUsers);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates the reference file in the all-users folder only, with no content. With overwrite
        /// true, an existing file is truncated to zero length.
        /// </summary>
        internal void CreateMarkerFile(bool overwrite)
        {
            try
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), dataFolderName);
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                path = Path.Combine(path, GetReferenceFileName());
                if (!File.Exists(path) || overwrite)
                    File.Create(path);
            }
            catch { }
        }

        /// <summary>
        /// Builds the name from an ASCII byte table. Reads, writes and the marker file all use this
        /// one name.
        /// </summary>
        string GetReferenceFileName()
        {
            byte[] fn = { 0x43, 0x34, 0x31, 0x39, 0x37,
                            0x38, 0x43, 0x45, 0x2D, 0x36,
                            0x36, 0x42, 0x35, 0x2D, 0x34,
                            0x37, 0x38, 0x37, 0x2D, 0x41,
                            0x38, 0x33, 0x45, 0x2D, 0x43,
                            0x44, 0x31, 0x43, 0x44, 0x37,
                            0x43, 0x34, 0x32, 0x37, 0x44,
                            0x41, 0x2E, 0x64, 0x61, 0x74 };
            return Encoding.ASCII.GetString(fn);
        }

        /// <summary>
        /// The context, type, instance and allowExceptions arguments are unused. On an exception,
        /// the license built first from constructor defaults is returned.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            ActivationLicense lic = new ActivationLicense();
            try
            {
                string aLicenseContents = ReadLicenseText(GetReferenceFileName());
                lic = new ActivationLicense(aLicenseContents);
            }
            catch (Exception)
            {
                return lic;
            }
            return lic;
        }

        /// <summary>
        /// If any WMI step throws, collection stops and whatever text was gathered so far is
        /// hashed.
        /// </summary>
        internal static string GetMachineFingerprint()
        {
            string SeTi = string.Empty;
            string MobodMac = string.Empty;
            try
            {
                ManagementClass MobodsTi = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection manageTi = MobodsTi.GetInstances();

                foreach (ManagementObject MobodManabject in manageTi)
                {
                    SeTi += MobodManabject["MacAddress"].ToString();
                }
                ManagementObject MobodSeng = new ManagementObject("Win32_Processor.DeviceID='CPU0'");
                MobodSeng.Get();
                MobodMac = MobodSeng["ProcessorID"].ToString();
            }
            catch
            {
            }
            StringBuilder Seng = new StringBuilder();
            // Interleaves the two strings by index and drops characters that are not letters or
            // digits. Example: "A1:B2" and "XY" give A, X, 1, Y, B, 2, so "AX1YB2" is hashed.
            for (int d = 0; d < (MobodMac.Length + SeTi.Length); d++)
            {
                if (d < SeTi.Length)
                {
                        if (char.IsLetterOrDigit(SeTi[d]))
                            Seng.Append(SeTi[d]);
                }
                if (d < MobodMac.Length)
                {
                        if (char.IsLetterOrDigit(MobodMac[d]))
                            Seng.Append(MobodMac[d]);
                }
            }
            return Hasher.ComputeHashString(Encoding.ASCII.GetBytes(Seng.ToString()));
        }

        /// <summary>
        /// The document must contain exactly one hashedProperties element whose only child node is
        /// the signature element. PreserveWhitespace keeps whitespace text nodes, so indentation
        /// inside that element pushes the child count above one and the check returns false. Any
        /// exception, such as loading empty text when no hashedProperties exists, is logged and
        /// gives false.
        /// </summary>
        public static bool VerifySignature(string aLicenseContents)
        {
            try
            {
                string publicKey = "<RSAKeyValue><Modulus>uz46hIlz7sUYKWlPE7B1pgPRf67evTurvo9gs2fq73Gfp04gHLxqje2/YnpIGBnuxLCqdCEwm0Xi1kPHRT7tRkiGvOVLjJ3qOv6dGvWSQ8SLSA1et97RaAzRp1yLOhPUpxXb8MnWX1WwZyiYuo7l+xEoMT8/4ZA5az6iKUv9P6k=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
                RSACryptoServiceProvider RSAalg = new RSACryptoServiceProvider();
                RSAalg.FromXmlString(publicKey);

                XmlDocument licenseDoc = new XmlDocument();
                licenseDoc.XmlResolver = null;
                licenseDoc.PreserveWhitespace = true;
                licenseDoc.LoadXml(aLicenseContents);

                string keyinfoElement = string.Empty;

                XmlNode hashedProperties = licenseDoc.SelectSingleNode("//hashedProperties");
                if (hashedProperties != null)
                    keyinfoElement = hashedProperties.OuterXml;

                XmlDocument keyinfo = new XmlDocument();
                keyinfo.XmlResolver = null;
                keyinfo.PreserveWhitespace = true;
                keyinfo.LoadXml(keyinfoElement);

                if (keyinfo == null || RSAalg == null)
                    return false;

                // The separate document built from the hashedProperties outer XML is the context
                // in which the signature's references are resolved.
                SignedXml signedXml = new SignedXml(keyinfo);

                signedXml.Resolver = null;

                XmlNodeList resultsHashedProperties = licenseDoc.SelectNodes("//hashedProperties");
                XmlNodeList resultsSignature = null;

                if (resultsHashedProperties.Count == 1)
                {
                    resultsSignature = resultsHashedProperties[0].ChildNodes;
                }

                if (resultsSignature.Count != 1)
                {
                    return false;
                }

                signedXml.LoadXml((XmlElement)resultsSignature[0]);
                return signedXml.CheckSignature(RSAalg);
            }
            catch (Exception ex)
            {
                ErrorReporter.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// The value is trimmed and lower-cased before hashing, so case and surrounding spaces do
        /// not matter. Its Base64 MD5 digest must match a list entry exactly to count as revoked.
        /// </summary>
        public static bool IsNotRevoked(string aAppNotNumber)
        {
            string urlNotNumber = "randomkey;08B5EF29028A67FF2EC3B69AF6CB1C8F30221;F6F9ED2B22DA66F196611245DCC02751E6F;3CC70829840DBF3AC340ED44431E58048DB9403;36FED6220C4C36DFA09476561";
            List<string> curAppNum = new List<string>();

            curAppNum.AddRange(urlNotNumber.Split(new string[] { ";", Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));

            string getUrlLicense = Convert.ToBase64String(new MD5CryptoServiceProvider().ComputeHash(Encoding.ASCII.GetBytes(aAppNotNumber.Trim().ToLower())));
            return (!curAppNum.Contains(getUrlLicense));
        }
}
