/*
 * Callback signature that reports an uninstall progress state together with the UninstallInfo item
 * it concerns.
 */
using Ipc.Protos.Applications;

// ReSharper disable once CheckNamespace
namespace SecurityService.Services.ApplicationUninstaller;

public delegate void OnScannerUpdateDelegate(UninstallProgressState state, UninstallInfo item);
