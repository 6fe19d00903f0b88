/*
 * Declares three banner size options and the ad view callback signatures; the internal variants
 * add an int uniqueId before any error string.
 */
namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50,
        BANNER_HEIGHT_90,
        RECTANGLE_HEIGHT_250
    }
    public delegate void FBAdViewBridgeCallback();
    public delegate void FBAdViewBridgeErrorCallback(string error);
    delegate void FBAdViewBridgeExternalCallback(int uniqueId);
    delegate void FBAdViewBridgeErrorExternalCallback(int uniqueId, string error);
}
