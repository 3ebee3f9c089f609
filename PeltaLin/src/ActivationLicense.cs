/*
 * Holds one license record read from decoded XML text. The constructor asks the native library for
 * an item name to pick the license kind, then ParseLicense fills the fields, and UpdateState
 * derives the status from the kind, the dates and the current clock. GetStatus adds a revocation
 * lookup through ActivationLicenseProvider on top of that stored status. ToString writes the
 * fields back in the same element layout so the provider can encode and save them. UpdateState
 * both reads and rewrites the dates, counters and status, so the order constructor, ParseLicense,
 * UpdateState matters.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

internal sealed class ActivationLicense : License
{
    /// <summary>
    /// With empty text, LoadXml throws, so UpdateState sees only the defaults with every date at
    /// MinValue. That gives Missing for an Unknown kind, Invalid for Evaluation, and None for the
    /// three paid kinds.
    /// </summary>
    public ActivationLicense() : this(string.Empty) { }

    [DllImport("packagemanager.dll", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    private static extern bool GetInitializationInfo(StringBuilder fileName, StringBuilder itemName);

    string licenseKey = string.Empty;
    LicenseFault status = LicenseFault.Missing;
    LicenseKind kind = LicenseKind.Unknown;
    /// <summary>
    /// ParseLicense and ToString share this format and culture so dates round-trip.
    /// DateTime.MinValue is written as 1/1/0001 and parses back to MinValue, which UpdateState
    /// treats as not set.
    /// </summary>
    readonly string dateFormat = "M/d/yyyy";
    readonly CultureInfo culture = new CultureInfo("en-US");

    string licensee = string.Empty;
    string contactEmail = string.Empty;
    DateTime startDate = DateTime.MinValue;
    DateTime endDate = DateTime.MinValue;
    DateTime lastCheckDate = DateTime.MinValue;
    int daysUsed = 0;
    ulong runCount = 0;
    string version = string.Empty;

    public ActivationLicense(string licenseContents)
    {
        this.SetLicensee(string.Empty);
        this.SetContactEmail(string.Empty);
        this.SetStartDate(DateTime.MinValue);
        this.SetEndDate(DateTime.MinValue);
        this.SetLastCheckDate(DateTime.MinValue);
        this.SetDaysUsed(1);
        this.SetRunCount(1);
        this.SetVersion(Assembly.GetExecutingAssembly().GetName().Version.ToString());

        this.status = LicenseFault.Missing;
        this.kind = LicenseKind.Unknown;

        StringBuilder dataFileName = new StringBuilder(256 + 1);
        StringBuilder dataItemName = new StringBuilder(256 + 1);
        try
        {
            GetInitializationInfo(dataFileName, dataItemName);
            // Only a ten-character prefix of the returned item name selects the kind. If no prefix
            // matches or the native call throws, the kind stays Unknown.
            if (dataItemName.ToString().StartsWith("BF8500B82E"))
                this.SetLicenseType(LicenseKind.Evaluation);
            else if (dataItemName.ToString().StartsWith("C3032D9FB3"))
                this.SetLicenseType(LicenseKind.Standard);
            else if (dataItemName.ToString().StartsWith("38F6FC0B7C"))
                this.SetLicenseType(LicenseKind.Professional);
            else if (dataItemName.ToString().StartsWith("93276F35B2"))
                this.SetLicenseType(LicenseKind.Enterprise);
        }
        catch { this.kind = LicenseKind.Unknown; }
        ParseLicense(licenseContents);
    }

    public override void Dispose()
    {
    }

    public override string LicenseKey
    {
        get { return this.licenseKey; }
    }

    /// <summary>
    /// Only a None status goes through the revocation lookup, keyed by the value read from
    /// LicenseeName. A revoked license is reported as Missing, and every other status is returned
    /// unchanged without that lookup.
    /// </summary>
    public LicenseFault GetStatus()
    {
        if (status == LicenseFault.None)
        {
            if (ActivationLicenseProvider.IsNotRevoked(GetContactEmail()))
                return LicenseFault.None;
            else            
                return LicenseFault.Missing;
        }
        else
            return status;
    }

    void SetStatus(LicenseFault aState)
    {
        status = aState;
    }

    public LicenseKind GetLicenseType()
    {
       return kind;
    }

    void SetLicenseType(LicenseKind aState)
    {
        kind = aState;
    }

    internal void SetLicenseKey(string aLicenseKey)
    {
        this.licenseKey = aLicenseKey;
    }

    /// <summary>
    /// Fields are filled in element order, so an exception part-way leaves earlier fields set and
    /// later ones at their constructor defaults. Absent elements give MinValue, an empty string or
    /// zero, except InitCount, which gives int.MinValue.
    /// </summary>
    void ParseLicense(string aLicenseContents)
    {
        try
        {
            XmlDocument license = new XmlDocument();
            license.XmlResolver = null;
            license.LoadXml(aLicenseContents);

            // The MachineKey text is kept in licensee and the LicenseeName text in contactEmail.
            // ToString writes each back under the element it came from.
            SetLicensee((license.SelectSingleNode("//MachineKey") != null) ? license.SelectSingleNode("//MachineKey").InnerText : string.Empty);
            SetContactEmail((license.SelectSingleNode("//LicenseeName") != null) ? license.SelectSingleNode("//LicenseeName").InnerText : string.Empty);
            SetStartDate((license.SelectSingleNode("//StartDate") != null) ? DateTime.ParseExact(license.SelectSingleNode("//StartDate").InnerText, dateFormat, culture) : DateTime.MinValue);
            SetEndDate((license.SelectSingleNode("//ExpirationDate") != null) ? DateTime.ParseExact(license.SelectSingleNode("//ExpirationDate").InnerText, dateFormat, culture) : DateTime.MinValue);
            SetLastCheckDate((license.SelectSingleNode("//NextUpdateCheckDate") != null) ? DateTime.ParseExact(license.SelectSingleNode("//NextUpdateCheckDate").InnerText, dateFormat, culture) : DateTime.MinValue);
            SetDaysUsed((license.SelectSingleNode("//InitCount") != null) ? int.Parse(license.SelectSingleNode("//InitCount").InnerText) : int.MinValue);
            SetRunCount((license.SelectSingleNode("//RunCount") != null) ? ulong.Parse(license.SelectSingleNode("//RunCount").InnerText) : 0);
            SetVersion((license.SelectSingleNode("//AssemblyVersion") != null) ? license.SelectSingleNode("//AssemblyVersion").InnerText : string.Empty);       
        }
        catch (Exception)
        {
            // UpdateState in the finally block sets the status on every path, so this value is
            // replaced at once. The outcome then depends on whichever fields were parsed before
            // the failure.
            this.status = LicenseFault.Missing;
        }
        finally
        {
            UpdateState();
        }
    }

    /// <summary>
    /// Paid kinds are valid without any date checks. Otherwise the clock must be past the last
    /// check date, all three dates must be set, and the last check must not fall a whole day before
    /// the start. Example with those met: start 3/1 and now 3/11 gives ts.Days 10, daysUsed 11 and
    /// None, while on 4/5 ts.Days is 35 and the result is Expired.
    /// </summary>
    void UpdateState()
    {
        if (GetLicenseType() == LicenseKind.Standard || GetLicenseType() == LicenseKind.Professional || GetLicenseType() == LicenseKind.Enterprise)
        {
            SetStatus(LicenseFault.None);
            return;
        }


        // A clock at or before the stored last check date, for example one set back after the
        // previous run, ends in the final Invalid branch.
        if (DateTime.Now > this.GetLastCheckDate())
        {
            if ((this.GetLastCheckDate() - this.GetStartDate()).Days >= 0 && this.GetEndDate() > DateTime.MinValue && this.GetStartDate() > DateTime.MinValue && this.GetLastCheckDate() > DateTime.MinValue)
            {
                TimeSpan ts = DateTime.Now - this.GetStartDate();
                SetDaysUsed(ts.Days + 1);

                if (ts.Days <= 30)
                {
                    SetStatus(LicenseFault.None);

                    // The cap keeps the increment from wrapping to zero at ulong.MaxValue.
                    if (GetRunCount() < ulong.MaxValue)
                        SetRunCount(GetRunCount() + 1);

                    // Moving the last check date to now means a later run whose clock reads
                    // earlier than this fails the test above.
                    SetLastCheckDate(DateTime.Now);
                    return;
                }
                else
                {
                    SetStatus(LicenseFault.Expired);
                    return;
                }
            }
            else if (this.GetLastCheckDate() == DateTime.MinValue && this.GetEndDate() == DateTime.MinValue && this.GetStartDate() == DateTime.MinValue)
            {
                if (GetLicenseType() == LicenseKind.Standard || GetLicenseType() == LicenseKind.Unknown)
                {
                    SetStatus(LicenseFault.Missing);
                    return;
                }
            }
            SetStatus(LicenseFault.Invalid);
            return;
        }
        else
        {
            SetStatus(LicenseFault.Invalid);
            return;
        }
    }

    /// <summary>
    /// UpdateState sets daysUsed to elapsed whole days plus one, so daysUsed 11 leaves 19. The
    /// result goes negative once the window has passed.
    /// </summary>
    internal int DaysRemaining()
    {
        return 30 - GetDaysUsed();
    }

    /// <summary>
    /// Emits every element ParseLicense reads, plus MachineId, which ParseLicense does not read
    /// back.
    /// </summary>
    public override string ToString()
    {
        StringBuilder license = new StringBuilder("");

        license.Append("<License>");
        license.Append(string.Format("<MachineKey>{0}</MachineKey>", GetLicensee()));
        license.Append(string.Format("<MachineId>{0}</MachineId>", GetMachineId()));
        license.Append(string.Format("<LicenseeName>{0}</LicenseeName>", GetContactEmail()));
        license.Append(string.Format("<StartDate>{0}</StartDate>", GetStartDate().ToString(dateFormat, culture)));
        license.Append(string.Format("<ExpirationDate>{0}</ExpirationDate>", GetEndDate().ToString(dateFormat, culture)));
        license.Append(string.Format("<NextUpdateCheckDate>{0}</NextUpdateCheckDate>", GetLastCheckDate().ToString(dateFormat, culture)));
        license.Append(string.Format("<InitCount>{0}</InitCount>", GetDaysUsed().ToString()));
        license.Append(string.Format("<RunCount>{0}</RunCount>", GetRunCount().ToString()));
        license.Append(string.Format("<AssemblyVersion>{0}</AssemblyVersion>", GetVersion()));
        license.Append("</License>");

        return license.ToString();
    }

    public string GetLicensee()
    {
        return this.licensee; 
    }

    public void SetLicensee(string aLicensee)
    {  
        this.licensee = aLicensee; 
    }

    public string GetContactEmail()
    {
        return this.contactEmail;
    }

    public void SetContactEmail(string aContactEmail)
    {
        this.contactEmail = aContactEmail; 
    }

    public DateTime GetStartDate()
    {
        return this.startDate;
    }

    public void SetStartDate(DateTime aStartDate)
    {
        this.startDate = aStartDate;
    }

    public DateTime GetEndDate()
    {
        return this.endDate;
    }

    public void SetEndDate(DateTime aEndDate)
    {
        this.endDate = aEndDate;
    }

    public DateTime GetLastCheckDate()
    {
        return this.lastCheckDate;
    }

    public void SetLastCheckDate(DateTime aLastCheckDate)
    {
        this.lastCheckDate = aLastCheckDate;
    }

    public int GetDaysUsed()
    {
        return this.daysUsed;
    }

    public void SetDaysUsed(int aDaysUsed)
    {
        this.daysUsed = aDaysUsed;
    }

    public ulong GetRunCount()
    {
        return this.runCount;
    }

    public void SetRunCount(ulong aRunCount)
    {
        this.runCount = aRunCount;
    }

    public string GetVersion()
    {
        return this.version;
    }

    public void SetVersion(string aVersion)
    {
        this.version = aVersion;
    }

    public string GetMachineId()
    {
        return ActivationLicenseProvider.GetMachineFingerprint();
    }
}
