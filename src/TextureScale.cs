using UnityEngine;

/// <summary>
/// Resizes textures in place.
/// </summary>
public class TextureScale
{
    /// <summary>
    /// Resamples the texture's pixels bilinearly to the new size. Corner pixels map onto corner
    /// pixels; pixel arrays are row-major with the bottom row first.
    /// </summary>
    public static void Bilinear(Texture2D p_texture, int p_width, int p_height)
    {
        Color[] pixels = p_texture.GetPixels();
        int oldWidth = p_texture.width;
        int oldHeight = p_texture.height;
        Color[] newPixels = new Color[p_width * p_height];
        // A single column or row samples the first one.
        float ratioX = p_width > 1 ? (oldWidth - 1) / (float)(p_width - 1) : 0;
        float ratioY = p_height > 1 ? (oldHeight - 1) / (float)(p_height - 1) : 0;

        for (int y = 0; y < p_height; y++)
        {
            float fy = y * ratioY;
            int y0 = (int)fy;
            int y1 = System.Math.Min(y0 + 1, oldHeight - 1);
            for (int x = 0; x < p_width; x++)
            {
                float fx = x * ratioX;
                int x0 = (int)fx;
                int x1 = System.Math.Min(x0 + 1, oldWidth - 1);
                Color bottom = Color.Lerp(pixels[y0 * oldWidth + x0], pixels[y0 * oldWidth + x1], fx - x0);
                Color top = Color.Lerp(pixels[y1 * oldWidth + x0], pixels[y1 * oldWidth + x1], fx - x0);
                newPixels[y * p_width + x] = Color.Lerp(bottom, top, fy - y0);
            }
        }

        p_texture.Resize(p_width, p_height);
        p_texture.SetPixels(newPixels);
        p_texture.Apply();
    }
}
