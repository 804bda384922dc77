// The host's side of the offer walls: credits points as if the player had completed offers on one of them.
using System;

namespace Host
{
    public static class OfferWalls
    {
        public static string Credit(string provider, int points)
        {
            switch (provider.ToLowerInvariant())
            {
                case "tnk": TnkAd.Plugin.Credit(points); break;
                case "adpopcorn": case "igaworks": IgaworksUnityAOS.IgaworksUnityPluginAOS.Credit(points); break;
                case "nas": Nas.Plugin.Credit(points); break;
                case "tapjoy": TapjoyUnity.Tapjoy.Credit(points); break;
                default: return "unknown offer wall: " + provider + " (tnk, adpopcorn, nas, tapjoy)";
            }
            return "credited " + points + " on " + provider;
        }
    }
}
