namespace GUI.ViewModel;

// Marker interfaces of the page view models; nothing is called through them.

public interface IVpnViewModel
{
}

/// <summary>
/// These interfaces have no members, so any class can implement them. Adding a member would oblige
/// every implementing view model to supply it, unless a default body is given.
/// </summary>
public interface IIdentityProtectionViewModel
{
}

public interface IAdblockViewModel
{
}

public interface IWebShieldViewModel
{
}

public interface IVirusVaultViewModel
{
}

public interface IStoreViewModel
{
}

public interface IStatusViewModel
{
}

public interface ISettingsViewModel
{
}

public interface IRepairSdkViewModel
{
}

public interface IPasswordViewModel
{
}

public interface IMobileAntivirusAppViewModel
{
}

public interface IInitialSetupViewModel
{
}

public interface IHomeViewModel
{
}

public interface IDriveViewModel
{
}

public interface ICouponViewModel
{
}

public interface ICleanerViewModel
{
}

public interface IAntivirusScanViewModel
{
}

public interface IAccountViewModel
{
}
