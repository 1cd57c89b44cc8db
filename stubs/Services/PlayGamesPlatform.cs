// Stand-in for the Google Play Games sign-in service (not rebuilt): activation only; the social
// calls go to the engine stand-in's local user.
using UnityEngine;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void Activate()
        {
            Debug.Log("play games: activated");
        }
    }
}
