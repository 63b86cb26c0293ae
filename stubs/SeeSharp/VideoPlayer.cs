// Stand-in for SeeSharp.Xna.Video's VideoPlayer: decodes nothing. It opens the file it is given,
// reports a fixed frame size and a blank frame, and plays for a fixed running time of game time.
using System;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace SeeSharp.Xna.Video
{
    public class VideoPlayer : IDisposable
    {
        /// <summary>
        /// Running time of every video, in seconds of game time.
        /// </summary>
        internal const double RunningTime = 5;

        const int FrameWidth = 1280;
        const int FrameHeight = 720;

        readonly GraphicsDevice device;
        Texture2D outputFrame;
        VideoState currentState = VideoState.Stopped;
        double startTime;

        public event EventHandler OnVideoComplete;

        /// <summary>
        /// Opens FileName, a path like "Content\video\x.wmv" resolved against the program's folder.
        /// </summary>
        public VideoPlayer(string FileName, GraphicsDevice graphicsDevice)
        {
            string full = Path.Combine(AppContext.BaseDirectory, FileName.Replace('\\', Path.DirectorySeparatorChar));
            if (!File.Exists(full))
                throw new FileNotFoundException("Video file not found.", full);
            device = graphicsDevice;
            outputFrame = new Texture2D(graphicsDevice, FrameWidth, FrameHeight);
        }

        public int VideoWidth
        {
            get { return FrameWidth; }
        }

        public int VideoHeight
        {
            get { return FrameHeight; }
        }

        public Texture2D OutputFrame
        {
            get { return outputFrame; }
        }

        public VideoState CurrentState
        {
            get { return currentState; }
        }

        public void Play()
        {
            startTime = Now();
            currentState = VideoState.Playing;
        }

        public void Stop()
        {
            currentState = VideoState.Stopped;
        }

        /// <summary>
        /// Ends the video once its running time has passed since Play, raising OnVideoComplete.
        /// </summary>
        public void Update()
        {
            if (currentState != VideoState.Playing || Now() - startTime < RunningTime)
                return;
            currentState = VideoState.Stopped;
            if (OnVideoComplete != null)
                OnVideoComplete(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            currentState = VideoState.Stopped;
            if (outputFrame != null)
                outputFrame.Dispose();
            outputFrame = null;
        }

        // The video runs on the game time of the device's game.
        double Now()
        {
            return device.TotalGameTime.TotalSeconds;
        }
    }
}
