namespace Qualalio.BaseClient.Helper
{
    public enum PositionMethod
    {
        UNKOWN = 0,
        SKYHOOK_WPS = 1,
        SKYHOOK_IP = 2,
        SKYHOOK_GPS = 3,
        HOSTIP_INFO = 4,
        GOOGLE_MY_LOCATION = 5
    }
}
