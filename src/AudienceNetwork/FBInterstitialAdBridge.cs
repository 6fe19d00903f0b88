/*
 * Declares the interstitial callback signatures: public ones for plain and error events, and
 * internal ones that add a uniqueId parameter.
 */
namespace AudienceNetwork
{
    public delegate void FBInterstitialAdBridgeCallback();
    public delegate void FBInterstitialAdBridgeErrorCallback(string error);
    delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);
    delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);
}
