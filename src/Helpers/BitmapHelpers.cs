using Android.Graphics;

namespace CyvoNor.Helpers
{
    public static class BitmapHelpers
    {
        /// <summary>
        /// Decodes an image file scaled down by a whole-number factor, so the result may still be
        /// larger than the requested size.
        /// </summary>
        public static Bitmap LoadAndResizeBitmap(this string fileName, int width, int height)
        {
            // First we get the the dimensions of the file on disk
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            // With InJustDecodeBounds set, this pass only fills in the dimensions and decodes no
            // pixels.
            BitmapFactory.DecodeFile(fileName, options);

            // Next we calculate the ratio that we need to resize the image by
            // in order to fit the requested dimensions.
            int outHeight = options.OutHeight;
            int outWidth = options.OutWidth;
            int inSampleSize = 1;

            if (outHeight > height || outWidth > width)
            {
                // The factor is taken from the shorter side. For example, a 4000x3000 file with a
                // 1000x1000 request gives 3000/1000 = 3, which decodes to about 1333x1000. If the
                // shorter side is already within the request, integer division gives 0, which
                // BitmapFactory treats as 1.
                inSampleSize = outWidth > outHeight
                                   ? outHeight / height
                                   : outWidth / width;
            }

            // Now we will load the image and have BitmapFactory resize it for us.
            options.InSampleSize = inSampleSize;
            options.InJustDecodeBounds = false;
            Bitmap resizedBitmap = BitmapFactory.DecodeFile(fileName, options);

            return resizedBitmap;
        }
    }
}
