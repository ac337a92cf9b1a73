// Stand-in for OpenTK-1.0's OpenTK.Platform.Android: the GL view. Its surface is an EGL pbuffer of
// the view's size on Mesa's surfaceless platform; the device runs its frames on the device clock.
using System;
using System.Runtime.InteropServices;
using Android.Content;
using Android.Host;
using Android.Util;
using OpenTK.Graphics;
using OpenTK.Graphics.ES20;

namespace OpenTK
{
    public class FrameEventArgs : EventArgs
    {
        internal FrameEventArgs(double time)
        {
            Time = time;
        }

        /// <summary> Seconds since the previous frame. </summary>
        public double Time { get; private set; }
    }
}

namespace OpenTK.Platform.Android
{
    public class AndroidGraphicsMode : GraphicsMode
    {
        public AndroidGraphicsMode(ColorFormat color, int depth, int stencil, int samples, int buffers, bool stereo)
            : base(color, depth, stencil, samples, buffers, stereo)
        {
        }
    }

    public class AndroidGameView : global::Android.Views.View
    {
        private IntPtr _surface;
        private IntPtr _context;
        private double _periodMs;
        private bool _paused;
        internal double NextFrameAt;
        internal double LastFrameAt;
        internal int Frames;

        public AndroidGameView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary> A view for the context that the handle (a GC handle) refers to. </summary>
        public AndroidGameView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base((Context)GCHandle.FromIntPtr(handle).Target)
        {
            if (transfer != global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
            {
                GCHandle.FromIntPtr(handle).Free();
            }
        }

        public GLContextVersion GLContextVersion { get; set; }

        public GraphicsMode GraphicsMode { get; set; }

        public event EventHandler<FrameEventArgs> RenderFrame;

        public event EventHandler<FrameEventArgs> UpdateFrame;

        internal bool HasSurface
        {
            get { return _surface != IntPtr.Zero; }
        }

        /// <summary> True while Run has started the frames and the view is not paused. </summary>
        internal bool Running
        {
            get { return _periodMs > 0 && !_paused && HasSurface; }
        }

        /// <summary> Makes a surface of the view's size in GraphicsMode and makes its context current. </summary>
        protected virtual void CreateFrameBuffer()
        {
            GraphicsMode mode = GraphicsMode ?? new AndroidGraphicsMode(0, 0, 0, 0, 0, false);
            Egl.Create(mode, (int)GLContextVersion, Width, Height, out _surface, out _context);
        }

        protected virtual void DestroyFrameBuffer()
        {
            if (HasSurface)
            {
                Egl.Destroy(_surface, _context);
                _surface = IntPtr.Zero;
                _context = IntPtr.Zero;
                _periodMs = 0;
            }
        }

        /// <summary> The surface is ready; the base makes its context current. </summary>
        protected virtual void OnLoad(EventArgs e)
        {
            MakeCurrent();
        }

        /// <summary> The base fits the GL viewport to the view. </summary>
        protected virtual void OnResize(EventArgs e)
        {
            GL.Viewport(0, 0, Width, Height);
        }

        public virtual void MakeCurrent()
        {
            Egl.MakeCurrent(_surface, _context);
        }

        /// <summary> Presents the frame: a pbuffer's swap alone does not, so the frame is finished. </summary>
        public virtual void SwapBuffers()
        {
            Egl.SwapBuffers(_surface);
            GL.Finish();
        }

        public virtual void Pause()
        {
            _paused = true;
        }

        public virtual void Resume()
        {
            _paused = false;
            NextFrameAt = Math.Max(NextFrameAt, Device.Clock);
        }

        /// <summary> Starts the frames: UpdateFrame then RenderFrame, updatesPerSecond times a second. </summary>
        public virtual void Run(double updatesPerSecond)
        {
            _periodMs = 1000 / updatesPerSecond;
            NextFrameAt = Device.Clock;
            LastFrameAt = Device.Clock;
        }

        /// <summary> What the device does when the view's screen is first shown. </summary>
        internal void Show()
        {
            CreateFrameBuffer();
            OnLoad(EventArgs.Empty);
            OnResize(EventArgs.Empty);
        }

        /// <summary> Runs one frame and schedules the next one period later. </summary>
        internal void Frame()
        {
            double now = Device.Clock;
            var args = new FrameEventArgs((now - LastFrameAt) / 1000);
            LastFrameAt = now;
            NextFrameAt = Math.Max(NextFrameAt + _periodMs, now);
            Frames++;
            MakeCurrent();
            if (UpdateFrame != null)
            {
                UpdateFrame(this, args);
            }
            if (RenderFrame != null && HasSurface)
            {
                RenderFrame(this, args);
            }
        }

        /// <summary> Off the screen: no more frames, and the surface is freed. </summary>
        internal override void OnDetached()
        {
            base.OnDetached();
            DestroyFrameBuffer();
        }

        /// <summary> The current picture, top row first, as RGBA bytes. </summary>
        internal byte[] ReadPicture()
        {
            MakeCurrent();
            byte[] bottomUp = GL.ReadPixels(Width, Height);
            var topDown = new byte[bottomUp.Length];
            int row = Width * 4;
            for (int y = 0; y < Height; y++)
            {
                Array.Copy(bottomUp, (Height - 1 - y) * row, topDown, y * row, row);
            }
            return topDown;
        }

        internal override string Describe()
        {
            return " " + Width + "x" + Height + (Running ? " running" : " stopped") + " frames " + Frames;
        }
    }
}
