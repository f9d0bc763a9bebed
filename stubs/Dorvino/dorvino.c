/*
 * Stand-in for the native MibeRex license library "dorvino", used by MibeRex.License (004_MibeRex).
 * Like a license server stand-in it always refuses: it holds no license, key or token, and every
 * license call (AppInit, AppGetDeviceLicense, AppSetServicePubKey, AppGenJWT, message encryption)
 * returns the "license is invalid" code, so AvLicense throws AvLicenseException and no handshake
 * with the engine ever succeeds. No company license asks for extra authentication, and every
 * extra-auth sign-in is refused. Return codes follow MibeRex.License.LicenseErrorCode.
 */
#include <stddef.h>

#define ERR_PARAM_NULL 4
#define ERR_LICENSE_INVALID 10 /* LicenseErrorCode.RequiredIncorrectLicense */
#define ERR_INVALID_CREDENTIALS 16

#define EXPORT __attribute__((visibility("default")))

EXPORT int AppInit(int env, const char *companyLic, const char *logDir)
{
    (void)env;
    (void)companyLic;
    (void)logDir;
    return ERR_LICENSE_INVALID;
}

/* No company license of the stand-in asks for extra authentication: the mode is empty. */
EXPORT int GetExtraAuthMode(const char *companyLicense, char *resultBuffer, int resultBufferSize)
{
    if (companyLicense == NULL || resultBuffer == NULL)
        return ERR_PARAM_NULL;
    if (resultBufferSize > 0)
        resultBuffer[0] = '\0';
    return 0;
}

/* There is no sign-in service behind the stand-in: every sign-in is refused. */
EXPORT int AppExtraAuthSignIn(const char *extraAuthConfig, const char *login, const char *password,
                              char *resultRefreshTokenBuffer, int resultRefreshTokenBufferSize)
{
    (void)extraAuthConfig;
    (void)login;
    (void)password;
    (void)resultRefreshTokenBuffer;
    (void)resultRefreshTokenBufferSize;
    return ERR_INVALID_CREDENTIALS;
}

EXPORT int AppGetDeviceLicense(char *buff, int buffSz)
{
    (void)buff;
    (void)buffSz;
    return ERR_LICENSE_INVALID;
}

EXPORT int AppSetServicePubKey(const char *buff)
{
    (void)buff;
    return ERR_LICENSE_INVALID;
}

EXPORT int AppGenJWT(char *buff, int buffSz)
{
    (void)buff;
    (void)buffSz;
    return ERR_LICENSE_INVALID;
}

EXPORT int AppEncMessage(char *buff, int buffSz, int dataSz, int *resSz)
{
    (void)buff;
    (void)buffSz;
    (void)dataSz;
    (void)resSz;
    return ERR_LICENSE_INVALID;
}

EXPORT int AppDecMessage(char *buff, int buffSz, int dataSz, int *resSz)
{
    return AppEncMessage(buff, buffSz, dataSz, resSz);
}
