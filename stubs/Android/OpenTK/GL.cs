// Stand-in for OpenTK-1.0's OpenTK.Graphics and OpenTK.Graphics.ES20: the graphics mode and the
// OpenGL ES 2.0 calls the game makes, bound to the machine's libGLESv2.so.2 (Mesa) with GL's own
// enum values.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace OpenTK.Graphics
{
    public struct ColorFormat
    {
        public ColorFormat(int bpp)
        {
            // Only the total is kept. OpenTK's ColorFormat also splits bpp into red, green, blue
            // and alpha bits, which this stub does not.
            BitsPerPixel = bpp;
        }

        public int BitsPerPixel { get; private set; }

        public static implicit operator ColorFormat(int bpp)
        {
            return new ColorFormat(bpp);
        }
    }

    public enum GLContextVersion
    {
        Gles1_1 = 1,
        Gles2_0 = 2,
    }

    /// <summary> The buffers a surface asks for; 0 leaves the choice to the driver. </summary>
    public class GraphicsMode
    {
        public GraphicsMode(ColorFormat color, int depth, int stencil, int samples, int buffers, bool stereo)
        {
            // There are no range checks here: a negative depth, stencil, samples or buffers count
            // is kept as given. OpenTK's GraphicsMode throws ArgumentOutOfRangeException for
            // these.
            ColorFormat = color;
            Depth = depth;
            Stencil = stencil;
            Samples = samples;
            Buffers = buffers;
            Stereo = stereo;
        }

        public ColorFormat ColorFormat { get; private set; }
        public int Depth { get; private set; }
        public int Stencil { get; private set; }
        public int Samples { get; private set; }
        public int Buffers { get; private set; }
        public bool Stereo { get; private set; }
    }
}

namespace OpenTK.Graphics.ES20
{
    public enum All
    {
        NoError = 0,
        Triangles = 0x0004,
        DepthBufferBit = 0x0100,
        Lequal = 0x0203,
        SrcAlpha = 0x0302,
        OneMinusSrcAlpha = 0x0303,
        CullFace = 0x0B44,
        DepthTest = 0x0B71,
        Blend = 0x0BE2,
        MaxTextureSize = 0x0D33,
        Texture2D = 0x0DE1,
        UnsignedByte = 0x1401,
        Float = 0x1406,
        Rgba = 0x1908,
        Linear = 0x2601,
        TextureMagFilter = 0x2800,
        TextureMinFilter = 0x2801,
        TextureWrapS = 0x2802,
        TextureWrapT = 0x2803,
        ColorBufferBit = 0x4000,
        ClampToEdge = 0x812F,
        Texture0 = 0x84C0,
        Texture1 = 0x84C1,
        Texture2 = 0x84C2,
        Texture3 = 0x84C3,
        Texture4 = 0x84C4,
        Texture5 = 0x84C5,
        Texture6 = 0x84C6,
        Texture7 = 0x84C7,
        ArrayBuffer = 0x8892,
        DynamicDraw = 0x88E8,
        FragmentShader = 0x8B30,
        VertexShader = 0x8B31,
        CompileStatus = 0x8B81,
        LinkStatus = 0x8B82,
        InfoLogLength = 0x8B84,
    }

    /// <summary> OpenGL ES 2.0, called on the GL context current on this thread. </summary>
    public static class GL
    {
        private const string Lib = "libGLESv2.so.2";

        public static void ActiveTexture(All texture) { glActiveTexture((int)texture); }
        public static void AttachShader(int program, int shader) { glAttachShader(program, shader); }
        public static void BindAttribLocation(int program, int index, string name) { glBindAttribLocation(program, index, name); }
        public static void BindBuffer(All target, uint buffer) { glBindBuffer((int)target, buffer); }
        public static void BindTexture(All target, int texture) { glBindTexture((int)target, texture); }
        public static void BlendFunc(All sfactor, All dfactor) { glBlendFunc((int)sfactor, (int)dfactor); }
        public static void Clear(int mask) { glClear(mask); }
        public static void ClearColor(float red, float green, float blue, float alpha) { glClearColor(red, green, blue, alpha); }
        public static void CompileShader(int shader) { glCompileShader(shader); }
        public static int CreateProgram() { return glCreateProgram(); }
        public static int CreateShader(All type) { return glCreateShader((int)type); }
        public static void DeleteBuffers(int n, ref uint buffers) { glDeleteBuffers(n, ref buffers); }
        public static void DeleteProgram(int program) { glDeleteProgram(program); }
        public static void DeleteShader(int shader) { glDeleteShader(shader); }
        public static void DeleteTextures(int n, int[] textures) { glDeleteTextures(n, textures); }
        public static void DepthFunc(All func) { glDepthFunc((int)func); }
        public static void DrawArrays(All mode, int first, int count) { glDrawArrays((int)mode, first, count); }
        public static void Enable(All cap) { glEnable((int)cap); }
        public static void EnableVertexAttribArray(int index) { glEnableVertexAttribArray(index); }
        public static void GenBuffers(int n, ref uint buffers) { glGenBuffers(n, ref buffers); }
        public static void GenTextures(int n, int[] textures) { glGenTextures(n, textures); }
        public static All GetError() { return (All)glGetError(); }
        public static void GetInteger(All pname, ref int @params) { glGetIntegerv((int)pname, ref @params); }
        public static void GetProgram(int program, All pname, ref int @params) { glGetProgramiv(program, (int)pname, ref @params); }
        public static void GetProgramInfoLog(int program, int bufsize, ref int length, StringBuilder infolog) { glGetProgramInfoLog(program, bufsize, ref length, infolog); }
        public static void GetShader(int shader, All pname, ref int @params) { glGetShaderiv(shader, (int)pname, ref @params); }
        public static void GetShaderInfoLog(int shader, int bufsize, ref int length, StringBuilder infolog) { glGetShaderInfoLog(shader, bufsize, ref length, infolog); }
        public static int GetUniformLocation(int program, string name) { return glGetUniformLocation(program, name); }
        public static bool IsBuffer(uint buffer) { return glIsBuffer(buffer) != 0; }
        public static bool IsProgram(int program) { return glIsProgram(program) != 0; }
        public static void LinkProgram(int program) { glLinkProgram(program); }
        public static void ShaderSource(int shader, int count, string[] @string, int[] length) { glShaderSource(shader, count, @string, length); }
        public static void TexParameter(All target, All pname, int param) { glTexParameteri((int)target, (int)pname, param); }
        public static void Uniform1(int location, int x) { glUniform1i(location, x); }
        public static void Uniform3(int location, float x, float y, float z) { glUniform3f(location, x, y, z); }
        public static void UniformMatrix4(int location, int count, bool transpose, float[] value) { glUniformMatrix4fv(location, count, transpose ? (byte)1 : (byte)0, value); }
        public static void UseProgram(int program) { glUseProgram(program); }
        public static void VertexAttribPointer(int indx, int size, All type, bool normalized, int stride, IntPtr ptr) { glVertexAttribPointer(indx, size, (int)type, normalized ? (byte)1 : (byte)0, stride, ptr); }
        public static void Viewport(int x, int y, int width, int height) { glViewport(x, y, width, height); }

        /// <summary> An empty array gives GL no data: the buffer is allocated uninitialised. </summary>
        public static void BufferData<T2>(All target, IntPtr size, T2[] data, All usage) where T2 : struct
        {
            Pinned(data, pointer => glBufferData((int)target, size, pointer, (int)usage));
        }

        public static void BufferSubData<T3>(All target, IntPtr offset, IntPtr size, T3[] data) where T3 : struct
        {
            Pinned(data, pointer => glBufferSubData((int)target, offset, size, pointer));
        }

        public static void TexImage2D<T8>(All target, int level, int internalformat, int width, int height, int border, All format, All type, T8[] pixels) where T8 : struct
        {
            Pinned(pixels, pointer => glTexImage2D((int)target, level, internalformat, width, height, border, (int)format, (int)type, pointer));
        }

        private static void Pinned<T>(T[] data, Action<IntPtr> call) where T : struct
        {
            if (data == null || data.Length == 0)
            {
                call(IntPtr.Zero);
                return;
            }
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                call(handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary> Waits until every command given so far has been carried out. </summary>
        internal static void Finish()
        {
            // Finish is internal here, so only the device's own code can call it, while OpenTK's
            // GL.Finish is public.
            glFinish();
        }

        /// <summary> Reads the bottom-up RGBA rows of the current surface (the device's "shot"). </summary>
        internal static byte[] ReadPixels(int width, int height)
        {
            var pixels = new byte[width * height * 4];
            Pinned(pixels, pointer => glReadPixels(0, 0, width, height, (int)All.Rgba, (int)All.UnsignedByte, pointer));
            return pixels;
        }

        [DllImport(Lib)] private static extern void glActiveTexture(int texture);
        [DllImport(Lib)] private static extern void glAttachShader(int program, int shader);
        [DllImport(Lib)] private static extern void glBindAttribLocation(int program, int index, string name);
        [DllImport(Lib)] private static extern void glBindBuffer(int target, uint buffer);
        [DllImport(Lib)] private static extern void glBindTexture(int target, int texture);
        [DllImport(Lib)] private static extern void glBlendFunc(int sfactor, int dfactor);
        [DllImport(Lib)] private static extern void glBufferData(int target, IntPtr size, IntPtr data, int usage);
        [DllImport(Lib)] private static extern void glBufferSubData(int target, IntPtr offset, IntPtr size, IntPtr data);
        [DllImport(Lib)] private static extern void glClear(int mask);
        [DllImport(Lib)] private static extern void glClearColor(float red, float green, float blue, float alpha);
        [DllImport(Lib)] private static extern void glCompileShader(int shader);
        [DllImport(Lib)] private static extern int glCreateProgram();
        [DllImport(Lib)] private static extern int glCreateShader(int type);
        [DllImport(Lib)] private static extern void glDeleteBuffers(int n, ref uint buffers);
        [DllImport(Lib)] private static extern void glDeleteProgram(int program);
        [DllImport(Lib)] private static extern void glDeleteShader(int shader);
        [DllImport(Lib)] private static extern void glDeleteTextures(int n, int[] textures);
        [DllImport(Lib)] private static extern void glDepthFunc(int func);
        [DllImport(Lib)] private static extern void glDrawArrays(int mode, int first, int count);
        [DllImport(Lib)] private static extern void glEnable(int cap);
        [DllImport(Lib)] private static extern void glEnableVertexAttribArray(int index);
        [DllImport(Lib)] private static extern void glFinish();
        [DllImport(Lib)] private static extern void glGenBuffers(int n, ref uint buffers);
        [DllImport(Lib)] private static extern void glGenTextures(int n, [Out] int[] textures);
        [DllImport(Lib)] private static extern int glGetError();
        [DllImport(Lib)] private static extern void glGetIntegerv(int pname, ref int data);
        [DllImport(Lib)] private static extern void glGetProgramiv(int program, int pname, ref int data);
        [DllImport(Lib)] private static extern void glGetProgramInfoLog(int program, int bufsize, ref int length, StringBuilder infolog);
        [DllImport(Lib)] private static extern void glGetShaderiv(int shader, int pname, ref int data);
        [DllImport(Lib)] private static extern void glGetShaderInfoLog(int shader, int bufsize, ref int length, StringBuilder infolog);
        [DllImport(Lib)] private static extern int glGetUniformLocation(int program, string name);
        [DllImport(Lib)] private static extern byte glIsBuffer(uint buffer);
        [DllImport(Lib)] private static extern byte glIsProgram(int program);
        [DllImport(Lib)] private static extern void glLinkProgram(int program);
        [DllImport(Lib)] private static extern void glReadPixels(int x, int y, int width, int height, int format, int type, IntPtr pixels);
        [DllImport(Lib)] private static extern void glShaderSource(int shader, int count, string[] @string, int[] length);
        [DllImport(Lib)] private static extern void glTexImage2D(int target, int level, int internalformat, int width, int height, int border, int format, int type, IntPtr pixels);
        [DllImport(Lib)] private static extern void glTexParameteri(int target, int pname, int param);
        [DllImport(Lib)] private static extern void glUniform1i(int location, int x);
        [DllImport(Lib)] private static extern void glUniform3f(int location, float x, float y, float z);
        [DllImport(Lib)] private static extern void glUniformMatrix4fv(int location, int count, byte transpose, float[] value);
        [DllImport(Lib)] private static extern void glUseProgram(int program);
        [DllImport(Lib)] private static extern void glVertexAttribPointer(int indx, int size, int type, byte normalized, int stride, IntPtr ptr);
        [DllImport(Lib)] private static extern void glViewport(int x, int y, int width, int height);
    }
}
