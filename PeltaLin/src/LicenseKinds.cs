/// <summary>
/// Licence kinds, from Unknown through Trial and Standard to Site, plus Invalid.
/// </summary>
public enum LicenseKind
{
    Unknown,
    None,
    Evaluation,
    Trial,
    Standard,
    Professional,
    Enterprise,
    Site,
    Invalid
}

public enum LicenseFault
{
    None,
    Missing,
    Invalid,
    Expired,
    UserLevelVersionError
}
