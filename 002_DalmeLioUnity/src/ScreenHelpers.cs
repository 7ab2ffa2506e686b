using UnityEngine;

namespace DalmeLio.Unity
{
    public static class ScreenHelpers
    {
        public static float DpiSafe
        {
            get
            {
                // Screen.dpi reports 0 when the platform cannot tell; only then is an estimate
                // used.
                if (Screen.dpi > 0) return Screen.dpi;

                // Pixel diagonal of the screen. Example: 1920×1080 gives about 2203 pixels, and
                // 2203/21 ≈ 105 dpi.
                var diag = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);

                //Hmm, 21" is a blatant guess, but bear with me: according to Apple:
                // iPad 2 spec:	132 dpi	@ 9.7  in
                // iPhone 3 spec:	163 dpi	@ 3.5  in
                // iPad 3 Spec:	264 dpi	@ 9.7  in
                // iPhone 4 Spec:	326 dpi	@ 3.5  in
                //So scaling upto 21" gets you an MBP at 110dpi which seems about right...

                const int inches = 21;
                float dpi = diag / inches;

                return dpi;
            }
        }
    }
}
