// Part of the stand-in device: the phone's EGL, as Mesa's surfaceless platform with pbuffer
// surfaces (libEGL.so.1), so GL views draw off screen with software rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using OpenTK.Graphics;

namespace Android.Host
{
    /// <summary>
    /// Create sets up the display on its first successful call and keeps it in _display for all
    /// later calls, so Create must run before MakeCurrent, SwapBuffers or Destroy. It then asks for
    /// one config that matches the mode, mapping color depth to channel sizes: 16 bits or fewer
    /// give 5/6/5, up to 24 give 8/8/8 with no alpha, and more give 8/8/8/8. It then makes a
    /// pbuffer and context of the given size current. Each checked call that fails throws an
    /// InvalidOperationException with the EGL error code, and a failed context frees its surface
    /// first.
    /// </summary>
    internal static class Egl
    {
        private const string Lib = "libEGL.so.1";
        private const int PlatformSurfacelessMesa = 0x31DD;
        private const int None = 0x3038;
        private static IntPtr _display;

        /// <summary> A pbuffer and an OpenGL ES context of the given version, made current. </summary>
        internal static void Create(GraphicsMode mode, int version, int width, int height, out IntPtr surface, out IntPtr context)
        {
            if (_display == IntPtr.Zero)
            {
                // llvmpipe compiles for the core that LLVM names from /proc/cpuinfo; on a Neoverse V1,
                // N2 or V2 whose kernel hides SVE that code dies with SIGILL, so softpipe draws there.
                // Mesa reads the native environment, which Environment.SetEnvironmentVariable misses.
                if (Environment.GetEnvironmentVariable("GALLIUM_DRIVER") == null && SveHidden())
                {
                    setenv("GALLIUM_DRIVER", "softpipe", 0);
                }
                IntPtr display = eglGetPlatformDisplay(PlatformSurfacelessMesa, IntPtr.Zero, null);
                int major, minor;
                if (display == IntPtr.Zero || !eglInitialize(display, out major, out minor))
                {
                    throw Failure("eglInitialize");
                }
                _display = display;
            }
            eglBindAPI(0x30A0);
            var attributes = new List<int> { 0x3033, 0x0001, 0x3040, version >= 2 ? 0x0004 : 0x0001 };
            int bits = mode.ColorFormat.BitsPerPixel;
            if (bits > 0)
            {
                int[] rgba = bits <= 16 ? new[] { 5, 6, 5, 0 } : bits <= 24 ? new[] { 8, 8, 8, 0 } : new[] { 8, 8, 8, 8 };
                attributes.AddRange(new[] { 0x3024, rgba[0], 0x3023, rgba[1], 0x3022, rgba[2], 0x3021, rgba[3] });
            }
            attributes.AddRange(new[] { 0x3025, mode.Depth, 0x3026, mode.Stencil, 0x3031, mode.Samples, None });
            var configs = new IntPtr[1];
            int count;
            if (!eglChooseConfig(_display, attributes.ToArray(), configs, 1, out count) || count == 0)
            {
                throw Failure("eglChooseConfig found no config for " + bits + " bpp, depth " + mode.Depth);
            }
            surface = eglCreatePbufferSurface(_display, configs[0], new[] { 0x3057, width, 0x3056, height, None });
            if (surface == IntPtr.Zero)
            {
                throw Failure("eglCreatePbufferSurface");
            }
            context = eglCreateContext(_display, configs[0], IntPtr.Zero, new[] { 0x3098, version, None });
            if (context == IntPtr.Zero)
            {
                eglDestroySurface(_display, surface);
                throw Failure("eglCreateContext");
            }
            MakeCurrent(surface, context);
        }

        internal static void MakeCurrent(IntPtr surface, IntPtr context)
        {
            if (!eglMakeCurrent(_display, surface, surface, context))
            {
                throw Failure("eglMakeCurrent");
            }
        }

        internal static void SwapBuffers(IntPtr surface)
        {
            if (!eglSwapBuffers(_display, surface))
            {
                throw Failure("eglSwapBuffers");
            }
        }

        internal static void Destroy(IntPtr surface, IntPtr context)
        {
            eglMakeCurrent(_display, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            eglDestroyContext(_display, context);
            eglDestroySurface(_display, surface);
        }

        /// <summary> Whether /proc/cpuinfo names an Arm core that LLVM builds SVE code for, without sve in its Features. </summary>
        private static bool SveHidden()
        {
            if (!File.Exists("/proc/cpuinfo"))
            {
                return false;
            }
            var info = new Dictionary<string, string>();
            foreach (string line in File.ReadLines("/proc/cpuinfo"))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    info[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            string part = info.GetValueOrDefault("CPU part");
            return info.GetValueOrDefault("CPU implementer") == "0x41" && (part == "0xd40" || part == "0xd49" || part == "0xd4f")
                && !info.GetValueOrDefault("Features", "").Split(' ').Contains("sve");
        }

        private static Exception Failure(string call)
        {
            return new InvalidOperationException(call + " failed: EGL error 0x" + eglGetError().ToString("X4"));
        }

        [DllImport(Lib)] private static extern IntPtr eglGetPlatformDisplay(int platform, IntPtr nativeDisplay, IntPtr[] attribs);
        [DllImport(Lib)] private static extern bool eglInitialize(IntPtr display, out int major, out int minor);
        [DllImport(Lib)] private static extern bool eglBindAPI(int api);
        [DllImport(Lib)] private static extern bool eglChooseConfig(IntPtr display, int[] attribs, IntPtr[] configs, int size, out int count);
        [DllImport(Lib)] private static extern IntPtr eglCreatePbufferSurface(IntPtr display, IntPtr config, int[] attribs);
        [DllImport(Lib)] private static extern IntPtr eglCreateContext(IntPtr display, IntPtr config, IntPtr share, int[] attribs);
        [DllImport(Lib)] private static extern bool eglMakeCurrent(IntPtr display, IntPtr draw, IntPtr read, IntPtr context);
        [DllImport(Lib)] private static extern bool eglSwapBuffers(IntPtr display, IntPtr surface);
        [DllImport(Lib)] private static extern bool eglDestroySurface(IntPtr display, IntPtr surface);
        [DllImport(Lib)] private static extern bool eglDestroyContext(IntPtr display, IntPtr context);
        [DllImport(Lib)] private static extern int eglGetError();
        [DllImport("libc")] private static extern int setenv(string name, string value, int overwrite);
    }
}
