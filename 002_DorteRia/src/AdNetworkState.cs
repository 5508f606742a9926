/// <summary>How an ad ended.</summary>
public enum AdNetworkState
{
    FullyWatched,
    Closed,
    Failed
}
