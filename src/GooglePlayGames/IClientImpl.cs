#if (UNITY_ANDROID || UNITY_IPHONE || (UNITY_WEBGL && !UNITY_EDITOR))
#pragma warning disable 1591

using System;

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.Native.PInvoke;

    internal interface IClientImpl
    {
        void GetPlayerStats(IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);

        PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);
        
        TokenClient CreateTokenClient(bool reset);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
#endif
