// Stand-in for the EasyMobile native share add-on (the phone's share sheet is not rebuilt): a
// blank screenshot the size of the screen, and a share that prints its message and link.
using UnityEngine;

namespace EasyMobile
{
    public static class MobileNativeShare
    {
        public static Texture2D CaptureScreenshot()
        {
            return new Texture2D(Screen.width, Screen.height);
        }

        public static void ShareTexture2D(Texture2D texture, string filename, string message, string url)
        {
            Debug.Log("share: " + message + " " + url);
        }
    }
}
