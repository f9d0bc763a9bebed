/*
 * Action a store URL is built for; NONE has value 0 and is therefore the default.
 */
namespace GUI.Util;

public enum SS_URL_ACTION
{
    NONE,
    RENEWAL,
    UPGRADE,
    ACTIVATE
}
