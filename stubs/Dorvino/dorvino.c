/*
 * Stand-in for the native MibeRex license library "dorvino" (device license, service key,
 * request tokens, extra authentication), so that the MibeRex client (004_MibeRex) can talk to
 * the stand-in AV engine (stubs/AvEngine) on Linux. Return codes follow MibeRex.License.LicenseErrorCode.
 */
#include <stdio.h>
#include <string.h>

#define ERR_NO 0
#define ERR_NOT_INITIALIZED 3
#define ERR_PARAM_NULL 4
#define ERR_PARAM_WRONG 5
#define ERR_LOW_BUFFER_SIZE 6
#define ERR_INVALID_CREDENTIALS 16

#define EXPORT __attribute__((visibility("default")))

static char company_license[2048];
static char service_pubkey[2048];
static int initialized;

static int put(char *buff, int buffSz, const char *value)
{
    size_t n = strlen(value);
    if (buff == NULL)
        return ERR_PARAM_NULL;
    if ((int)n + 1 > buffSz)
        return ERR_LOW_BUFFER_SIZE;
    memcpy(buff, value, n + 1);
    return ERR_NO;
}

EXPORT int AppInit(int env, const char *companyLic, const char *logDir)
{
    (void)env;
    (void)logDir;
    if (companyLic == NULL || companyLic[0] == '\0')
        return ERR_PARAM_NULL;
    snprintf(company_license, sizeof company_license, "%s", companyLic);
    service_pubkey[0] = '\0';
    initialized = 1;
    return ERR_NO;
}

/* No company license of the stand-in asks for extra authentication. */
EXPORT int GetExtraAuthMode(const char *companyLicense, char *resultBuffer, int resultBufferSize)
{
    if (companyLicense == NULL)
        return ERR_PARAM_NULL;
    return put(resultBuffer, resultBufferSize, "");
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
    char license[2100];
    if (!initialized)
        return ERR_NOT_INITIALIZED;
    snprintf(license, sizeof license, "device:%s", company_license);
    return put(buff, buffSz, license);
}

EXPORT int AppSetServicePubKey(const char *buff)
{
    if (!initialized)
        return ERR_NOT_INITIALIZED;
    if (buff == NULL || buff[0] == '\0')
        return ERR_PARAM_WRONG;
    snprintf(service_pubkey, sizeof service_pubkey, "%s", buff);
    return ERR_NO;
}

/* The token the stand-in engine accepts: "jwt." followed by the key it handed out. */
EXPORT int AppGenJWT(char *buff, int buffSz)
{
    char token[2100];
    if (service_pubkey[0] == '\0')
        return ERR_NOT_INITIALIZED;
    snprintf(token, sizeof token, "jwt.%s", service_pubkey);
    return put(buff, buffSz, token);
}

/* Messages pass unchanged. */
EXPORT int AppEncMessage(char *buff, int buffSz, int dataSz, int *resSz)
{
    if (buff == NULL || resSz == NULL)
        return ERR_PARAM_NULL;
    if (dataSz > buffSz)
        return ERR_LOW_BUFFER_SIZE;
    *resSz = dataSz;
    return ERR_NO;
}

EXPORT int AppDecMessage(char *buff, int buffSz, int dataSz, int *resSz)
{
    return AppEncMessage(buff, buffSz, dataSz, resSz);
}
