/*
 * Adds an Image extension that changes only its alpha and ignores null images.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
    public static void setTransparency(this Image image, float transparency)
    {
        if (image != null)
        {
            Color color = image.color;
            color.a = transparency;
            image.color = color;
        }
    }
}
