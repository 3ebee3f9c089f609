/*
 * Holds one registry value for a setup and renders it as a display string, a numbered action line,
 * or a setup-script line. The script line's root text, quoting and hex flag word depend on the
 * value type and Overwrite. The index helpers map the four supported types to 0 to 3, which also
 * picks the localized type sign. ImportRegistryEntry adds an entry to a project's list, and static
 * helpers convert between bytes, comma-separated hex text and characters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using PeltaLin.ProjectBase;
using PeltaLin.Core;
using Microsoft.Win32;

namespace PeltaLin
{
    public partial class RegistryEntry
    {
        /// <summary>
        /// Every string starts non-null, so GetRegSetupText can call Replace on the subkey and
        /// value name of a new entry. REG_NONE has no type sign and gets flag 0.
        /// </summary>
        public RegistryEntry()
        {
            this.RootKey = RegistryRootKeys.HKCR;
            this.RegSubKey = string.Empty;
            this.RegValueName = string.Empty;
            this.RegValueType = RegistryValueType.REG_NONE;
            this.RegValueData = string.Empty;
            this.Overwrite = false;
        }

        
        public RegistryRootKeys RootKey { get; set; }
        
        
        public RegistryValueType RegValueType { get; set; }
        
        
        public string RegSubKey { get; set; }

        
        public string RegValueName { get; set; }

        
        public string RegValueData { get; set; }

        
        public bool Overwrite { get; set; }

        /// <summary>
        /// The array order must match the switch in GetIndexFromRegValueTypeEnum. Any unsupported
        /// type gives -1 and so an empty string.
        /// </summary>
        private static string GetRegTypeCode(RegistryValueType regValueType)
        {
            string[] regTypeCodes = new string[] {
                PeltaLin.Localization.Strings.RegistryDataTypes_StringSign, 
                PeltaLin.Localization.Strings.RegistryDataTypes_DWordSign, 
                PeltaLin.Localization.Strings.RegistryDataTypes_BinSign, 
                PeltaLin.Localization.Strings.RegistryDataTypes_MultiStrSign
            };
            int regTypeEnumIndex = GetIndexFromRegValueTypeEnum(regValueType);
            if (regTypeEnumIndex >= 0 && regTypeEnumIndex < regTypeCodes.Length)
                return regTypeCodes[regTypeEnumIndex];
            else
                return string.Empty;
        }

        /// <summary>
        /// GetRegValueTypeEnumFromIndex is the inverse on 0 to 3, so changing one switch means
        /// changing the other and the sign array in GetRegTypeCode.
        /// </summary>
        public static int GetIndexFromRegValueTypeEnum(RegistryValueType regValueType)
        {
            int retVal = -1;

            switch (regValueType)
            {
                case RegistryValueType.REG_SZ: retVal = 0; break; 
                case RegistryValueType.REG_DWORD: retVal = 1; break; 
                case RegistryValueType.REG_BINARY: retVal = 2; break; 
                case RegistryValueType.REG_MULTI_SZ: retVal = 3; break; 
                default: retVal = -1; break; 
            }
            
            return retVal;
        }
        
        /// <summary>
        /// Any other index, including -1, gives REG_NONE, so a round trip turns every unsupported
        /// type into REG_NONE.
        /// </summary>
        public static RegistryValueType GetRegValueTypeEnumFromIndex(int index)
        {
            RegistryValueType retVal = RegistryValueType.REG_NONE;

            switch (index)
            {
                case 0: retVal = RegistryValueType.REG_SZ; break; 
                case 1: retVal = RegistryValueType.REG_DWORD; break; 
                case 2: retVal = RegistryValueType.REG_BINARY; break; 
                case 3: retVal = RegistryValueType.REG_MULTI_SZ; break; 
                default: retVal = RegistryValueType.REG_NONE; break; 
            }

            return retVal;
        }

        public override string ToString()
        {
            return string.Format(PeltaLin.Localization.Strings.RegistryEntryToStringFormat, GetRegTypeCode(this.RegValueType), this.RegValueData);
        }

        /// <summary>
        /// The root key goes in as a long and the type as an int, so their numeric enum values
        /// appear. The data is used unchanged for every type.
        /// </summary>
        public string GetActionLineText(int actionIndex)
        {
            string formatedRegValue = this.RegValueData; 

            const string format = PeltaLin.Localization.Strings.RegistryRptAddRegValueActionFormat;
            return string.Format(format, 4, actionIndex, 2,
                (long)this.RootKey, this.RegSubKey, (int)this.RegValueType, this.RegValueName, formatedRegValue);
        }

        public string GetRegSetupText()
        {
            string rootValueText = string.Empty;

            // Replace double quotes by single quotes for reg file content
            const char doubleQuote = (char)34;
            const char singleQuote = (char)39;


            // Only HKCR and HKCU are tested; every other root key is written as the local machine
            // root.
            if (this.RootKey == RegistryRootKeys.HKCR)
                rootValueText = PeltaLin.Localization.Strings.RegSetupText_ClassRoot;
            else if (this.RootKey == RegistryRootKeys.HKCU)
                rootValueText = PeltaLin.Localization.Strings.RegSetupText_CurrentUser;
            else
                rootValueText = PeltaLin.Localization.Strings.RegSetupText_LocalMachine;

            // Keep an existing value unless overwriting is requested.
            int iRegSetFlags = 2;
            // The type flag gets 2 ORed in when Overwrite is false. For example, REG_DWORD's
            // 0x00010001 becomes 0x00010003 and is written as 00010003; with Overwrite true it
            // stays 00010001.
            int iCABINFFlag = Get_REG_CAB_INF_Flag(this.RegValueType);

            if (!this.Overwrite)
                iCABINFFlag |= iRegSetFlags;

            string formatedRegValue = RegValueData;

            // Only the two string types are rewritten, and DWORD and binary data pass through as
            // stored. REG_SZ gets its double quotes swapped for single quotes and is then wrapped
            // in double quotes, so say "hi" becomes "say 'hi'". REG_MULTI_SZ gets the same swap
            // and is then split into quoted items.
            if (this.RegValueType == RegistryValueType.REG_SZ || this.RegValueType == RegistryValueType.REG_MULTI_SZ)
            {
                formatedRegValue = formatedRegValue.Replace(doubleQuote.ToString(), singleQuote.ToString());

                if (this.RegValueType == RegistryValueType.REG_MULTI_SZ)
                    formatedRegValue = Format_REG_MULTI_SZ_VALUE(formatedRegValue);
                else
                    formatedRegValue = doubleQuote.ToString() + formatedRegValue + doubleQuote.ToString();
            }

            const string format = PeltaLin.Localization.Strings.RegistryRptAddRegValueASetupScriptTextFormat;
            // The flag is printed as eight upper-case hex digits after the settings separator.
            return string.Format(format, rootValueText, RegSubKey.Replace(doubleQuote.ToString(), singleQuote.ToString()), RegValueName.Replace(doubleQuote.ToString(), singleQuote.ToString()), Constants.STR_REG_CAB_SETTINGS_SEPARATOR + iCABINFFlag.ToString("X").PadLeft(8, '0'), formatedRegValue);
        }

        /// <summary>
        /// Trailing whitespace and line breaks are trimmed, then the text is split on
        /// Environment.NewLine and on bare carriage returns. With a CRLF newline, a, b and a final
        /// line break give two items, each wrapped in the quote constant and joined by commas.
        /// Blank middle lines stay as empty quoted items, and null or empty input gives an empty
        /// string.
        /// </summary>
        private string Format_REG_MULTI_SZ_VALUE(string regValue)
        {
            StringBuilder retVal = new StringBuilder();

            if (!string.IsNullOrEmpty(regValue))
            {
                string[] parsedValStr = regValue.TrimEnd().Split(new string[] { Environment.NewLine, "\r" }, StringSplitOptions.None);

                foreach (string singleStr in parsedValStr)
                {
                    if (retVal.Length > 0)
                        retVal.Append(",");

                    retVal.Append(Constants.STR_CSPS_QUOTE + singleStr + Constants.STR_CSPS_QUOTE);
                }
            }

            return retVal.ToString();
        }

        /// <summary>
        /// An empty array gives an empty string. Each byte goes through a decimal string and back,
        /// so the formatted number equals the byte value.
        /// </summary>
        public static string ConvertByteSequenceToCommaSeparatedHexString(byte[] byteSequence)
        {
            StringBuilder retVal = new StringBuilder();

            foreach (byte aByte in byteSequence)
            {
                if (retVal.Length > 0)
                    retVal.Append(",");

                retVal.Append(string.Format(Constants.STR_BINARY_VALUE_DATA_FORMAT_FOR_SCRIPT, Convert.ToUInt32(aByte.ToString())));
            }

            return retVal.ToString();
        }

        private int Get_REG_CAB_INF_Flag(RegistryValueType regValueType)
        {
            switch (regValueType)
            {
                case RegistryValueType.REG_SZ: return 0x00000000;
                case RegistryValueType.REG_MULTI_SZ: return 0x00010000;
                case RegistryValueType.REG_BINARY: return 0x00000001;
                case RegistryValueType.REG_DWORD: return 0x00010001;
                default: return 0x00000000;
            }
        }

        /// <summary>
        /// A null entry returns false. With overwrite, every entry IsEqual matches is removed, the
        /// new one is added and the result is true. Without it, the entry is added only when Find
        /// sees no match, and an existing match is left as it is.
        /// </summary>
        public static bool ImportRegistryEntry(IProject project, RegistryEntry newRegistryEntry, bool overwrite)
        {
            bool hasBeenAdded = false;

            if (newRegistryEntry != null)
            {
                if (overwrite)
                {
                    project.RegistryEntries.RemoveAll(delegate(RegistryEntry re)
                    {
                        return RegistryEntry.IsEqual(re, newRegistryEntry);
                    });

                    project.RegistryEntries.Add(newRegistryEntry);
                    hasBeenAdded = true;
                }
                else
                {
                    RegistryEntry recordAlreadyExists = project.RegistryEntries.Find(delegate(RegistryEntry re)
                    {
                        return RegistryEntry.IsEqual(re, newRegistryEntry);
                    });

                    if (recordAlreadyExists == null)
                    {
                        project.RegistryEntries.Add(newRegistryEntry);
                        hasBeenAdded = true;
                    }

                }
            }

            return hasBeenAdded;
        }

        /// <summary>
        /// The bytes are read in groups of singleCharacterSequenceByteLength, and each group's
        /// first two bytes become one char through BitConverter. With a length of 1 the high byte
        /// stays 0. An incomplete trailing group is dropped: with length 2, 41,00,42 yields one
        /// char and skips 42. Each literal backslash-n pair then becomes Environment.NewLine.
        /// </summary>
        public static string ConvertCommaSeparatedByteSequenceToString(string commaSeparatedByteSequence, int singleCharacterSequenceByteLength)
        {
            StringBuilder retVal = new StringBuilder();

            byte[] byteSequence = GetBytesFromCommaSeparatedByteHexString(commaSeparatedByteSequence);

            for (int i = 0; i < byteSequence.Length; i += singleCharacterSequenceByteLength)
            {
                if (i + (singleCharacterSequenceByteLength - 1) < byteSequence.Length)
                {
                    byte[] bytes = new byte[2];

                    bytes[0] = byteSequence[i];

                    if (singleCharacterSequenceByteLength > 1)
                        bytes[1] = byteSequence[i + 1];

                    retVal.Append(BitConverter.ToChar(bytes, 0));
                }
            }

            return retVal.Replace(@"\n", Environment.NewLine).ToString();
        }

        /// <summary>
        /// Null or empty input gives an empty array. A token that isn't a valid hex byte makes
        /// Convert.ToByte throw, and that isn't caught here.
        /// </summary>
        public static byte[] GetBytesFromCommaSeparatedByteHexString(string commaSeparatedByteSequence)
        {
            List<byte> retVal = new List<byte>();

            if (!string.IsNullOrEmpty(commaSeparatedByteSequence))
            {
                foreach (string strSingleByte in commaSeparatedByteSequence.Split(','))
                    retVal.Add(Convert.ToByte(strSingleByte, 16));
            }

            return retVal.ToArray();
        }
    }


}
