// The setting ADS, read by the ad service stand-ins: how the ad services answer. "finished" (the
// default): ads load and videos end finished; "skipped": videos end skipped, AdMob gives no reward;
// "failed": videos fail and AdMob ads fail to load; "none": no ad is served.
using System;

static class AdsSetting
{
    internal static readonly string Value = (Environment.GetEnvironmentVariable("ADS") ?? "").Trim().ToLowerInvariant();

    /// <summary>Under failed and none: AdMob's LoadAd fails and a shown Unity video ends failed.</summary>
    internal static bool Fails => Value == "failed" || Value == "none";
}
