#if (UNITY_ANDROID || UNITY_IPHONE || (UNITY_WEBGL && !UNITY_EDITOR))
#pragma warning disable 1591

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
#endif
