/*
 * Declares native ad callback signatures, including a validation callback that takes a success
 * flag, plus internal variants that add a uniqueId parameter.
 */
using System;

namespace AudienceNetwork
{
    public delegate void FBNativeAdBridgeCallback();
    public delegate void FBNativeAdBridgeErrorCallback(string error);
    public delegate void FBNativeAdHandlerValidationCallback(Boolean success);
    delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
    delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);
}
