// Stand-in for the phone's gallery plugin: the engine stand-in's AndroidJavaClass reaches these
// statics by reflection. The host names the picture the gallery holds with PicturePath.
using System;
using System.IO;
using StbImageSharp;

namespace com.example.accessgallery
{
    public static class MainActivity
    {
        /// <summary>
        /// The picture the gallery holds (set by the host from --picture FILE); null when none.
        /// </summary>
        public static string PicturePath;

        /// <summary>
        /// The user takes this long, in the host's time, to pick in the gallery.
        /// </summary>
        private const float PickSeconds = 1f;

        private static string pickedPath;
        private static ImageResult picked;
        // When the picking under way ends; -1 while the gallery is closed.
        private static float pickEnds = -1f;

        /// <summary>
        /// "Opens the gallery": the user picks the named picture, or nothing when none is named;
        /// until then the last pick stays.
        /// </summary>
        public static void Call(UnityEngine.AndroidJavaObject p_activity)
        {
            pickEnds = UnityEngine.Time.time + PickSeconds;
        }

        private static void EndPicking()
        {
            if (pickEnds < 0f || UnityEngine.Time.time < pickEnds)
                return;
            pickEnds = -1f;
            pickedPath = PicturePath;
            picked = PicturePath == null ? null : ImageResult.FromMemory(File.ReadAllBytes(PicturePath), ColorComponents.RedGreenBlueAlpha);
        }

        public static string GetPath()
        {
            return Picked() == null ? null : pickedPath;
        }

        /// <summary>
        /// True while the gallery is open and the user has not picked yet.
        /// </summary>
        public static bool GetIsWorking()
        {
            EndPicking();
            return pickEnds >= 0f;
        }

        public static int GetBitmapWidth()
        {
            return Picked().Width;
        }

        public static int GetBitmapHeight()
        {
            return Picked().Height;
        }

        /// <summary>
        /// The RGBA bytes, top row first.
        /// </summary>
        public static byte[] GetBitmapImageByteArray()
        {
            return Picked().Data;
        }

        /// <summary>
        /// One ARGB int per pixel from the top-left row order, then rotated by p_rotation (180
        /// reverses the pixel order) and flipped (flipX reverses each row, flipY the row order).
        /// </summary>
        public static int[] GetImageData(float p_rotation, bool p_flipX, bool p_flipY)
        {
            ImageResult image = Picked();
            int w = image.Width;
            int h = image.Height;
            int[] data = new int[w * h];
            for (int i = 0; i < data.Length; i++)
            {
                byte[] d = image.Data;
                data[i] = (d[i * 4 + 3] << 24) | (d[i * 4] << 16) | (d[i * 4 + 1] << 8) | d[i * 4 + 2];
            }

            if (p_rotation == 180f)
                Array.Reverse(data);
            if (p_flipX)
                for (int y = 0; y < h; y++)
                    Array.Reverse(data, y * w, w);
            if (p_flipY)
            {
                int[] rows = (int[])data.Clone();
                for (int y = 0; y < h; y++)
                    Array.Copy(rows, (h - 1 - y) * w, data, y * w, w);
            }

            return data;
        }

        private static ImageResult Picked()
        {
            EndPicking();
            if (picked == null)
                throw new InvalidOperationException("no picture was picked");
            return picked;
        }
    }
}
