#if UNITY_ANDROID || UNITY_IPHONE
namespace GooglePlayGames
{
    internal class PlayGamesClientFactory
    {
        internal static GooglePlayGames.BasicApi.IPlayGamesClient GetPlatformPlayGamesClient()
        {
#if UNITY_ANDROID
            if (UnityEngine.Application.isEditor)
            {
                return new GooglePlayGames.BasicApi.DummyClient();
            }

            return new GooglePlayGames.Android.AndroidClient();
#elif UNITY_IPHONE
      return new GooglePlayGames.Native.NativeClient();
#endif
        }
    }
}

#else
namespace GooglePlayGames
{
    internal class PlayGamesClientFactory
    {
        internal static GooglePlayGames.BasicApi.IPlayGamesClient GetPlatformPlayGamesClient()
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ||
                UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                throw new System.InvalidOperationException("This should be called only by Android or iOS");
            }

            return new GooglePlayGames.BasicApi.DummyClient();
        }
    }
}
#endif
