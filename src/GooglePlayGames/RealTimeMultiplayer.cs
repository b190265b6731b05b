#if (UNITY_ANDROID || UNITY_IPHONE || (UNITY_WEBGL && !UNITY_EDITOR))
#pragma warning disable 1591

namespace GooglePlayGames
{
    using System;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
#endif
