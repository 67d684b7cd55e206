/*
 * Sets an Image's alpha by copying its Color struct, changing a, and assigning it back; a null
 * image is ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Extensions
{
    public static void setTransparency(this Image image, float transparency)
     {
         if (image != null)
         {
             UnityEngine.Color color = image.color;
             color.a = transparency;
             image.color = color;
         }
     }
    
}
