// Stands in for the AnimatedGif library (not served by NuGet): only the members TAPanel uses, encoding with SixLabors.ImageSharp.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace AnimatedGif
{
    public static class AnimatedGif
    {
        // delay between frames in milliseconds
        public static AnimatedGifCreator Create(string path, int delay) => new AnimatedGifCreator(path, delay);
    }

    public class AnimatedGifCreator : IDisposable
    {
        private readonly string _path;
        private readonly int _delay;
        private Image<Rgba32> _gif;

        internal AnimatedGifCreator(string path, int delay)
        {
            _path = path;
            _delay = delay;
        }

        public void AddFrame(System.Drawing.Image image)
        {
            Image<Rgba32> frame;
            using (var ms = new MemoryStream())
            {
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                ms.Position = 0;
                frame = Image.Load<Rgba32>(ms);
            }
            frame.Frames.RootFrame.Metadata.GetGifMetadata().FrameDelay = _delay / 10;
            if (_gif == null)
            {
                _gif = frame;
                _gif.Metadata.GetGifMetadata().RepeatCount = 0;
                return;
            }
            _gif.Frames.AddFrame(frame.Frames.RootFrame);
            frame.Dispose();
        }

        /// <summary>
        /// Unlike the AnimatedGif library, which writes each frame as it comes, this stub holds
        /// frames in memory and writes the file only on Dispose.
        /// </summary>
        public void Dispose()
        {
            if (_gif == null)
                return;
            _gif.SaveAsGif(_path);
            _gif.Dispose();
            _gif = null;
        }
    }
}
