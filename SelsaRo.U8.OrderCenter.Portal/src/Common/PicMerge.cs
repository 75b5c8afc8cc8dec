/*
 * Stitches image files into one PNG along one axis. A first pass loads every file and sizes the
 * canvas. Along the merge axis the sizes add up, with spacing between neighbours; across it, the
 * largest size wins. A second pass draws each image at a running offset, disposes it, and finally
 * saves the bitmap to toPath.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace SelsaRo.U8.OrderCenter.Portal.Common
{
    /// <summary>
    /// 图片合并
    /// </summary>
    public class PicMerge
    {
        /// <summary>
        /// 按方向把多张图片依次拼接成一张，图片之间留 spacing 像素，保存为 png
        /// </summary>
        public void CombineImages(FileInfo[] files, string toPath, ImageMergeOrientation mergeType, int spacing)
        {
            Image[] images = new Image[files.Length];
            int width = 0;
            int height = 0;
            for (int i = 0; i < files.Length; i++)
            {
                images[i] = Image.FromFile(files[i].FullName);
                if (mergeType == ImageMergeOrientation.Horizontal)
                {
                    // For example, widths 100 and 80 with spacing 5 give 100 + (80 + 5) = 185,
                    // because the first image adds no spacing.
                    width += images[i].Width + (i > 0 ? spacing : 0);
                    height = System.Math.Max(height, images[i].Height);
                }
                else
                {
                    height += images[i].Height + (i > 0 ? spacing : 0);
                    width = System.Math.Max(width, images[i].Width);
                }
            }
            // With no files the canvas is 0×0, which Bitmap rejects with an exception.
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    int offset = 0;
                    foreach (Image image in images)
                    {
                        if (mergeType == ImageMergeOrientation.Horizontal)
                        {
                            g.DrawImage(image, offset, 0, image.Width, image.Height);
                            // The offset also gains spacing after the last image, but nothing is
                            // drawn past it, so the canvas size is unaffected.
                            offset += image.Width + spacing;
                        }
                        else
                        {
                            g.DrawImage(image, 0, offset, image.Width, image.Height);
                            offset += image.Height + spacing;
                        }
                        // Image.FromFile keeps the source file locked until disposal, so each
                        // image is released right after it is drawn.
                        image.Dispose();
                    }
                }
                bitmap.Save(toPath, ImageFormat.Png);
            }
        }
    }
}
