/// <summary>
/// A plain settings holder with defaults for ads and the watch-to-continue option.
/// </summary>
public class OnlineConfig
{
    public bool allowWatchToContiue = true;
    public bool allowAds = true;
    public int adsInterval = 2;
    public int minLevel = 6;
    public bool firstAdsOverride = true;
}
