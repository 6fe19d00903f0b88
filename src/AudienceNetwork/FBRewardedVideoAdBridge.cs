/*
 * Declares rewarded video callback signatures; the internal variants take an int uniqueId before
 * any error string.
 */
namespace AudienceNetwork
{
    public delegate void FBRewardedVideoAdBridgeCallback();
    public delegate void FBRewardedVideoAdBridgeErrorCallback(string error);
    delegate void FBRewardedVideoAdBridgeExternalCallback(int uniqueId);
    delegate void FBRewardedVideoAdBridgeErrorExternalCallback(int uniqueId, string error);
}
