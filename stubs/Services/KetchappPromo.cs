// Stand-in for the Ketchapp promotion service (not rebuilt): a promo square that must be fetched
// before it can be shown. Each call prints what it did.
using UnityEngine;

public static class KetchappPromo
{
    private static bool fetched;
    private static bool showing;

    public static void FetchKetchappSquare()
    {
        fetched = true;
        Debug.Log("promo: square fetched");
    }

    public static void ShowKetchappSquare(float width, float height)
    {
        if (fetched)
        {
            fetched = false;
            showing = true;
            Debug.Log("promo: square shown at " + width.ToString("0.#") + " x " + height.ToString("0.#"));
        }
    }

    public static void RemoveKetchappSquare()
    {
        if (showing)
        {
            showing = false;
            Debug.Log("promo: square removed");
        }
    }
}
