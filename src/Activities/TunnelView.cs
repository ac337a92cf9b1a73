using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Opengl;
using System.Drawing;
using OpenTK.Graphics.ES20;
using OpenTK.Graphics;
using OpenTK.Platform.Android;
using OpenTK;
using com.prilador.zentunnellite.Cameras;
using com.prilador.zentunnellite.Tunnels;
using com.prilador.zentunnellite.Utils;
using com.prilador.zentunnellite.Textures;
using com.prilador.zentunnellite.Lasers;
using com.prilador.zentunnellite.Console;
using com.prilador.zentunnellite.Sound;

namespace com.prilador.zentunnellite.Activities
{
    public class TunnelView : AndroidGameView
    {
        #region #define

        private enum VertexDataHandle
        {
            VertPosition = 0,
            VertNormal = 1,
            VertTexColorCoord = 2,
            VertTexNormalCoord = 3,
            VertTangent = 4,
            VertBitangent = 5,
            VertSpriteSheetId = 6,
            VertProgramAlterationFlag = 7,
		}

        #endregion

        #region Properties

        public Vibrator Vibrator
        {
            get;
            set;
        }

        public PointF SensorValues
        {
            get;
            set;
        }

        #endregion

        #region Data

        // handle pointers
        private int _programHandle;
        private int _mvpMatrixHandle;
        private int _mvMatrixHandle;
        private int _mvInverseTransposeMatrixHandle;
        private int _lightPosHandle;
        private uint _wallVertexBufferHandle;
        private uint _doorVertexBufferHandle;
        private uint _laserVertexBufferHandle;
        private uint _consoleVertexBufferHandle;
        private int[] _textureIds;
        private int[] _textureHandles;

        // matrix variables
        private float[] _modelMatrix = new float[16];
        private float[] _projectionMatrix = new float[16];
        private float[] _mvpMatrix = new float[16];
        private float[] _mvMatrix = new float[16];
        private float[] _mvInversMatrix = new float[16];
        private float[] _mvInverseTransposeMatrix = new float[16];

        // world variables
        private Camera _camera = new Camera();
        private Tunnel _tunnel;
        private com.prilador.zentunnellite.Lasers.Laser _laser;
        private Vertex[] _wallVerts = new Vertex[0];
        private Vertex[] _doorVerts = new Vertex[0];
        private Vertex[] _laserVerts = new Vertex[0];
        private Vertex[] _consoleVerts = new Vertex[0];
        private ShipConsole _console;
        private long _previousTicks;
        private long _previousLaserTicks;
        private int _laserCount;
        private bool _shipLaserOn;
        private Vector3 _shipLaserDirection = new Vector3();
        private bool _soundInitalized;

        #endregion

        #region Public Constructors

        public TunnelView(Context context, IAttributeSet attrs) 
            : base(context, attrs)
        {
            Initialize();
        }

        public TunnelView(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
            Initialize();
        }

        void Initialize()
        {
            SensorValues = new PointF();

            this.Touch += new EventHandler<View.TouchEventArgs>(TunnelViewTouch);

            _textureIds = new int[(int)SpriteSheet.Max];
            _textureHandles = new int[(int)SpriteSheet.Max];

            _tunnel = new Tunnel();
            _tunnel.Build();
            _laser = new com.prilador.zentunnellite.Lasers.Laser();
            _console = new ShipConsole();
            SoundManager.GetInstance();
            SoundManager.InitSounds(this.Context);
            SoundManager.LoadSounds();

            InitCamera();
        }

        void TunnelViewTouch(object sender, View.TouchEventArgs e)
        {
            if (e.Event.Action == MotionEventActions.Down)
            {
                // The touch position is divided by the view size so FireLaser receives coordinates
                // in 0..1.
                FireLaser(e.Event.GetX() / Width, e.Event.GetY() / Height);
            }
        }

        /// <summary>
        /// Invoked when the application is resumed.
        /// Opposite of this function is <see cref="PauseGame"/>.
        /// </summary> 
        public void ResumeGame()
        {
            // Sound is touched only after OnLoad has started the engine loop. Before that, pause
            // and resume do nothing.
            if (_soundInitalized)
            {
                SoundManager.ResumeAllSounds();
            }
        }


        /// <summary>
        /// Invoked when the application is paused.
        /// Opposite of this function is <see cref="ResumeGame"/>.
        /// </summary> 
        public void PauseGame()
        {
            if (_soundInitalized)
            {
                SoundManager.PauseAllSounds();
            }
        }

        #endregion

        #region Private World Functions

        private bool IsEndState()
        {
            return IsInWinState() || IsInFailState();
        }

        public bool IsInWinState()
        {
            return _tunnel.EndReached;
        }

        public bool IsInFailState()
        {
            // Shields at or below zero count as a loss, even when the win condition also holds.
            // IsEndState treats both the same way.
            return _console.ShieldsPercent <= 0;
        }

        public float CurLevelTime()
        {
            // TimerTicks are in 100-ns ticks. For example, 10,000,000 ticks is 1.0 s.
            return _console.TimerTicks / WorldData.TicksPerSecond;
        }

        #endregion

        #region Private Graphics Functions
        /// <summary>
        /// Returns a string containing the glsl code for our vertex shader.
        /// </summary>
        /// <returns></returns>
        protected string GetVertexShader()
        {
            return "uniform mat4 u_MVPMatrix; \n" +
"uniform mat4 u_MVMatrix; \n" +
"uniform mat4 u_MVInverseTransposeMatrix; \n" +
"uniform vec3 u_LightPos; \n" +
"attribute vec3 a_Position; \n" +
"attribute vec3 a_Normal; \n" +
"attribute vec3 a_Tangent; \n" +
"attribute vec3 a_Bitangent; \n" +
"attribute vec2 a_TexColorCoord; \n" +
"attribute vec2 a_TexNormalCoord; \n" +
"attribute float a_SpriteSheetId; \n" +
"attribute float a_ProgramAlterationFlag; \n" +
"varying vec2 tcColor; \n" +
"varying vec2 tcNormal; \n" +
"varying float spriteSheetId; \n" +
"varying float programAlterationFlag; \n" +
"varying vec3 lightDirection; \n" +
"varying float attenuation; \n" +
"void main() \n{ \n" +
"    vec3 worldPos = vec3(u_MVInverseTransposeMatrix * vec4(a_Position, 1.0)); \n" +
"    vec3 ld =  vec3(u_MVInverseTransposeMatrix * vec4(u_LightPos, 1.0)) - worldPos; \n" +
"    float distance = length(ld); \n" +
"    gl_Position = (u_MVPMatrix * vec4(a_Position, 1.0)); \n" +
"    tcColor = a_TexColorCoord; \n" +
"    tcNormal = a_TexNormalCoord; \n" +
"    spriteSheetId = a_SpriteSheetId; \n" +
"    programAlterationFlag = a_ProgramAlterationFlag; \n" +
"    if(" + (WorldData.AllowLighting ? "true" : "false") + " && programAlterationFlag != " + (int)ProgramAlterationId.IgnoreLight + ".0) \n" +
"    { \n" +
"        vec3 n = vec3(u_MVInverseTransposeMatrix * vec4(a_Normal,1.0)); \n" +
"        vec3 t = vec3(u_MVInverseTransposeMatrix * vec4(a_Tangent,1.0)); \n" +
"        vec3 b = vec3(u_MVInverseTransposeMatrix * vec4(a_Bitangent,1.0)); \n" +
"        vec3 v; \n" +
"        v.x = dot (ld, t); \n" +
"        v.y = dot (ld, b); \n" +
"        v.z = dot (ld, n); \n" +
"        lightDirection = v; \n" +
"    } \n" +
"    float dist = distance/35.0; \n" + 
"    attenuation = 1.0 / (1.0 + 0.2 * dist + 0.08 * dist * dist); \n" +
"} \n";
        }

        /// <summary>
        /// Returns a string containing the glsl code for our fragment shader. It declares one 
        /// sampler for each of up to 8 texture units.
        /// </summary>
        /// <returns></returns>
        protected string GetFragmentShader()
        {
            string retString = "precision mediump float; \n";
            // Eight samplers are declared, and ActivateTexture rejects units above 7.
            // SpriteSheet.Max must stay at 8 or below.
            for (int i = 0; i < 8; ++i)
            {
                retString += "uniform sampler2D textureSampler" + i + "; \n";
            }

            retString += "varying vec2 tcColor; \n" +
"varying vec2 tcNormal; \n" +
"varying vec3 lightDirection; \n" +
"varying float attenuation; \n" +
"varying float spriteSheetId; \n" +
"varying float programAlterationFlag; \n" +
"vec4 getTexAt(vec2 textureCoord, float textureId) \n{ \n    textureId = floor(textureId + 0.5); \n";
            // getTexAt picks the sampler by the id rounded to a whole number, because an
            // interpolated varying need not keep its exact value. Sprite sheet ids in the
            // vertex data must be whole numbers from 0 to 7.
            for (int i = 0; i < 8; ++i)
            {
                retString += "if(textureId==" + i + ".0) \n" +
"{ \n" +
"    return texture2D(textureSampler" + i + ", textureCoord).rgba; \n" +
"} \n";
            }

            // The texture is uploaded as bytes from Android ARGB ints, so the channels arrive in
            // b,g,r,a order. Color is therefore rebuilt as (b,g,r) and the normal map as
            // (b,g,r)*2-1, which maps each channel from 0..1 to -1..1. If the upload format
            // changes, these swizzles must change with it.
            retString += "} \n" +
"void main() \n{ \n" +
"    vec3 sampleNorm = getTexAt(tcNormal, spriteSheetId).rgb; \n" +
"    float light = attenuation; \n" +
"    if(" + (WorldData.AllowLighting ? "true" : "false") + " && floor(programAlterationFlag + 0.5) != " + (int)ProgramAlterationId.IgnoreLight + ".0) \n" +
"    { \n" +
"        vec3 n = normalize(vec3(sampleNorm.b*2.0-1.0, sampleNorm.g*2.0-1.0, sampleNorm.r*2.0-1.0)); \n" +
"        vec3 l = normalize(lightDirection); \n" +
"        light = dot(n, l) * attenuation; \n" +
"        light = max(light, 0.1); \n" +
"        light = min(light, 1.0); \n" +
"    } \n" +
"    vec4 sample = getTexAt(tcColor, spriteSheetId).rgba; \n" +
"    gl_FragColor = vec4(light * sample.b, light * sample.g, light * sample.r, sample.a); \n" +
"} \n";
            return retString;
        }

        /// <summary>
        /// Once we know we are using OpenGL ES 2.0, we build our shaders and load our program.
        /// This breaks from the pattern of the standard helo lessons because many android devices
        /// would not run the full complexity of our game if we used the "metro" shader system.
        /// To load our shaders, we use two functions, LoadShader and BuildShadersndProgram.
        /// <returns>returns the shader handle</returns>
        /// </summary>
        private int LoadShader(All type, string source)
        {
            int shader = GL.CreateShader(type);
            if (shader == 0)
            {
                string errString = "Unable to create shader";
                BpLog.LogToWp(LogPriority.Error, errString, true);
                throw new InvalidOperationException(errString);
            }
            int[] compiled = new int[1];
            GL.ShaderSource(shader, 1, new string[] { source }, null);
            GL.CompileShader(shader);
            GL.GetShader(shader, All.CompileStatus, ref compiled[0]);
            if (compiled[0] == 0)
            {
                compiled[0] = 0;
                GL.GetShader(shader, All.InfoLogLength, ref compiled[0]);
                if (compiled[0] > 0)
                {
                    StringBuilder errString = new StringBuilder(compiled[0]);
                    GL.GetShaderInfoLog(shader, compiled[0], ref compiled[0], errString);
                    BpLog.LogToWp(LogPriority.Info, "Couldn't compile shader: " + errString, true);
                }
                GL.DeleteShader(shader);
                string errString2 = "Unable to compile shader of type : " + type;
                BpLog.LogToWp(LogPriority.Error, errString2, true);
                throw new InvalidOperationException(errString2);
            }
            return shader;
        }

		protected override void CreateFrameBuffer()
		{
			// Any existing surface is destroyed before a new one is created, so this can run again
			// after the surface is lost.
			this.DestroyFrameBuffer();
			this.GLContextVersion = GLContextVersion.Gles2_0;
			
			// First try with depth 16, then try 0
			bool success = false;
			try
			{
				BpLog.LogToWp(LogPriority.Info, "Loading with default settings", true);
				
                // The first attempt asks for 16-bit color, a 16-bit depth buffer and double
                // buffering. If that fails, the fallback leaves every choice to the driver. Only
                // when both attempts throw does this method throw.
                GraphicsMode = new AndroidGraphicsMode(16, 16, 0, 0, 2, false);
				LogGraphicsMode();
				base.CreateFrameBuffer();
				success = true;
			}
			catch (Exception ex)
			{
				BpLog.LogToWp(LogPriority.Error, ex.Message, true);
			}
			
			if (!success)
			{
				try
				{
					BpLog.LogToWp(LogPriority.Info, "Loading with custom Android settings (low mode)", true);
					
					// Use "don't care" for the backbuffers
					GraphicsMode = new AndroidGraphicsMode(0, 0, 0, 0, 0, false);
					LogGraphicsMode();
					base.CreateFrameBuffer();
					success = true;
				}
				catch (Exception ex)
				{
                    BpLog.LogToWp(LogPriority.Error, ex.Message, true);
				}
			}
			
			if (!success)
			{
                // This game will only work with es2 or higher. So, if es2 is not possible just fail cleanly.
                string failString = "Can't load egl, aborting";
                BpLog.LogToWp(LogPriority.Error, failString, true);
                throw new Exception(failString);
			}
		}

		private void LogGraphicsMode()
		{
            BpLog.LogToWp(LogPriority.Info, "GraphicsMode0: " + GraphicsMode.ColorFormat.BitsPerPixel, true);
			BpLog.LogToWp(LogPriority.Info, "GraphicsMode1: " + GraphicsMode.Depth + ", " 
				                                              + GraphicsMode.Stencil + ", "
			                                                  + GraphicsMode.Samples + ", "
				                                              + GraphicsMode.Buffers + ", "
				                                              + GraphicsMode.Stereo, true);
		}

        /// <summary>
        /// Called when the View is 'loaded'. If OnLoad() is called, then we can be assume we have Android_Gles2, thus we can run
        /// our startup code then.
        /// 
        /// At this point we should initialize our OpenGl environment for use with our game, load our textures, if necessary, and start our render loop.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // At this point, we know we have OpenGl, and OpenGl version 2. 
            base.OnLoad(e);

            BuildShadersndProgram();
            SetUpBuffers();
            SetUpGlSettings();

            UpdateFrame += (s, a) =>
                {
                    DoUpdate();
                };

            RenderFrame += (s, a) =>
                {
                    DoRender();
                };

            // The update and render handlers are attached before Run so the first frame already
            // uses them. The engine loop starts once, with loop count -1.
            Run(WorldData.FrameRate);

            if (_soundInitalized == false)
            {
                SoundManager.PlaySound(SoundManager.Sound.Engine, 1, -1, 1);
                _soundInitalized = true;
            }

            // A GL error left by setup aborts loading with an exception.
            All error = GL.GetError();
            if (error != All.NoError)
            {
                string errString = error.ToString();
                BpLog.LogToWp(LogPriority.Error, errString, true);
                throw new Exception(errString);
            }
        }
        

        /// <summary>
        /// This function loads our vertex shader and fragment shader, and then builds our shader program.
        /// </summary>
        private void BuildShadersndProgram()
        {
            int vertexShader = LoadShader(All.VertexShader, GetVertexShader());
            int fragShader = LoadShader(All.FragmentShader, GetFragmentShader());

            // Deleting an existing program lets this run again after a reload without leaking
            // programs.
            if (GL.IsProgram(_programHandle))
            {
                GL.DeleteProgram(_programHandle);
            }

            _programHandle = GL.CreateProgram();

            if (_programHandle == 0)
            {
                string errString = "Unable to create program";
                BpLog.LogToWp(LogPriority.Error, errString, true);
                throw new InvalidOperationException(errString);
            }

            GL.AttachShader(_programHandle, vertexShader);
            GL.AttachShader(_programHandle, fragShader);
            // The shaders are flagged for deletion but stay alive while attached. They are freed
            // together with the program.
            GL.DeleteShader(vertexShader);
            GL.DeleteShader(fragShader);

            // Attribute locations take effect only at link time, so these must come before
            // LinkProgram.
            GL.BindAttribLocation(_programHandle, (int)VertexDataHandle.VertPosition, "a_Position");
            GL.BindAttribLocation(_programHandle, (int)VertexDataHandle.VertNormal, "a_Normal");
            GL.BindAttribLocation(_programHandle, (int)VertexDataHandle.VertTexColorCoord, "a_TexColorCoord");
			GL.BindAttribLocation(_programHandle, (int)VertexDataHandle.VertTexNormalCoord, "a_TexNormalCoord");
			GL.BindAttribLocation(_programHandle, (int)VertexDataHandle.VertTangent, "a_Tangent");
			GL.BindAttribLocation(_programHandle, (int)VertexDataHandle.VertBitangent, "a_Bitangent");
			GL.BindAttribLocation(_programHandle, (int)VertexDataHandle.VertSpriteSheetId, "a_SpriteSheetId");   
			GL.BindAttribLocation(_programHandle, (int)VertexDataHandle.VertProgramAlterationFlag, "a_ProgramAlterationFlag");                             

            GL.LinkProgram(_programHandle);

            int[] linked = new int[1];
            GL.GetProgram(_programHandle, All.LinkStatus, ref linked[0]);
            if (linked[0] == 0)
            {
                int[] infoLogLength = new int[1];
                GL.GetProgram(_programHandle, All.InfoLogLength, ref infoLogLength[0]);
                if (infoLogLength[0] > 0)
                {
                    StringBuilder errString = new StringBuilder(infoLogLength[0]);
                    GL.GetProgramInfoLog(_programHandle, infoLogLength[0], ref infoLogLength[0], errString);
                    BpLog.LogToWp(LogPriority.Info, "Couldn't link program: " + errString, true);
                }
                // The program is deleted before throwing, but _programHandle keeps the stale id.
                // The IsProgram check above then skips it.
                GL.DeleteProgram(_programHandle);
                string errString2 = "Unable to link program";
                BpLog.LogToWp(LogPriority.Error, errString2, true);
                throw new InvalidOperationException(errString2);
            }


            _mvpMatrixHandle = GL.GetUniformLocation(_programHandle, "u_MVPMatrix");
            _mvMatrixHandle = GL.GetUniformLocation(_programHandle, "u_MVMatrix");
            _mvInverseTransposeMatrixHandle = GL.GetUniformLocation(_programHandle, "u_MVInverseTransposeMatrix");
            _lightPosHandle = GL.GetUniformLocation(_programHandle, "u_LightPos");
            // One uniform per sprite sheet. Names that are not in the shader return -1, and GL
            // ignores those values when they are set.
            for(int i=0; i<(int)SpriteSheet.Max; ++i)
            {
                _textureHandles[i] = GL.GetUniformLocation(_programHandle, "textureSampler" + i);
            }
        }

        /// <summary>
        /// This function creates the vertex buffers that we will use in our draw functions. Each buffer is allocated
        /// with a fixed size that is filled every frame. This function also loads our textures.
        /// </summary>
        private void SetUpBuffers() 
        {
            if (GL.IsBuffer(_wallVertexBufferHandle))
            {
                GL.DeleteBuffers(1, ref _wallVertexBufferHandle);
            }

            GL.GenBuffers(1, ref _wallVertexBufferHandle);
            GL.BindBuffer(All.ArrayBuffer, _wallVertexBufferHandle);
            // Each buffer is allocated once at a fixed vertex capacity: walls 1024, doors 256,
            // lasers 128, console 256. BufferSubData in DoRender writes from offset 0 and must
            // stay within these sizes.
            GL.BufferData<Vertex>(All.ArrayBuffer, new IntPtr(WorldData.WallDynamicVertexArrayLength * WorldData.SizeOfVertex), _wallVerts, All.DynamicDraw);

            if (GL.IsBuffer(_doorVertexBufferHandle))
            {
                GL.DeleteBuffers(1, ref _doorVertexBufferHandle);
            }

            GL.GenBuffers(1, ref _doorVertexBufferHandle);
            GL.BindBuffer(All.ArrayBuffer, _doorVertexBufferHandle);
            GL.BufferData<Vertex>(All.ArrayBuffer, new IntPtr(WorldData.DoorDynamicVertexArrayLength * WorldData.SizeOfVertex), _doorVerts, All.DynamicDraw); 

            if (GL.IsBuffer(_laserVertexBufferHandle))
            {
                GL.DeleteBuffers(1, ref _laserVertexBufferHandle);
            }

            GL.GenBuffers(1, ref _laserVertexBufferHandle);
            GL.BindBuffer(All.ArrayBuffer, _laserVertexBufferHandle);
            GL.BufferData<Vertex>(All.ArrayBuffer, new IntPtr(WorldData.LaserDynamicVertexArrayLength * WorldData.SizeOfVertex), _laserVerts, All.DynamicDraw);

            if (GL.IsBuffer(_consoleVertexBufferHandle))
            {
                GL.DeleteBuffers(1, ref _consoleVertexBufferHandle);
            }

            GL.GenBuffers(1, ref _consoleVertexBufferHandle);
            GL.BindBuffer(All.ArrayBuffer, _consoleVertexBufferHandle);
            GL.BufferData<Vertex>(All.ArrayBuffer, new IntPtr(WorldData.ConsoleDynamicVertexArrayLength * WorldData.SizeOfVertex), _consoleVerts, All.DynamicDraw); 

            GL.BindBuffer(All.ArrayBuffer, 0);

            // Old texture ids are released before new ones are generated, so reloading does not
            // accumulate textures.
            GL.DeleteTextures(_textureIds.Length, _textureIds);
            LoadTextures();
        }


        /// <summary>
        /// Loads our textures from file and passes them to GL.
        /// Note that we are making sure our textures aren't too big before we load them.
        /// </summary>
        private void LoadTextures()
        {
            // if a sprite sheet is too big, at least fail cleanly
            // note: 
            // vertex shader units ~ mobile 8-32 (android is usually low), desktop high
            // We have 5 spritesheets, so we need 5.
            bool success = true;

            int maxTexSize = 0;
            GL.GetInteger(All.MaxTextureSize, ref maxTexSize);

            // Every sheet is checked against the device limit before any texture is created. One
            // oversized sheet aborts the load with an exception.
            for (int i = 0; i < (int)SpriteSheet.Max; i++)
            {
                if (maxTexSize < TextureManager.SpriteSheetSizeMap[(SpriteSheet)i].X || maxTexSize < TextureManager.SpriteSheetSizeMap[(SpriteSheet)i].Y)
                {
                    success = false;
                    WorldData.AllowVibration = false;
                    string errString = "MaxTextureSize is too low four this game.";
                    BpLog.LogToWp(LogPriority.Error, errString, true);
                    throw new Exception(errString);
                }
            }

            // Note: we could move some textures to the background (load in a separate thread) but I'd rather keep the structure of the game simple - it's more portable to other platforms.

            if (success)
            {
                // We can now load our textures into the GPU.

                GL.GenTextures(_textureIds.Length, _textureIds);
                // Slot i must hold the sheet whose id the vertices carry as i. DoRender binds
                // _textureIds[i] to unit i, and the shader selects the unit by spriteSheetId.
                LoadTexture(this.Context, Resource.Drawable.HullSprite, _textureIds[0]);
                LoadTexture(this.Context, Resource.Drawable.HazardSprite, _textureIds[1]);
                LoadTexture(this.Context, Resource.Drawable.TunnelSprite, _textureIds[2]);
                LoadTexture(this.Context, Resource.Drawable.EffectsSprite, _textureIds[3]);
                LoadTexture(this.Context, Resource.Drawable.UiSprite, _textureIds[4]);
            }
        }


        private void LoadTexture(Context context, int resourceId, int tex_id)
        {
            GL.BindTexture(All.Texture2D, tex_id);
            // Linear filtering without mipmaps, and clamped edges, so samples near atlas borders
            // do not wrap to the opposite side.
            GL.TexParameter(All.Texture2D, All.TextureMinFilter, (int)All.Linear);
            GL.TexParameter(All.Texture2D, All.TextureMagFilter, (int)All.Linear);
            GL.TexParameter(All.Texture2D, All.TextureWrapS, (int)All.ClampToEdge);
		    GL.TexParameter(All.Texture2D, All.TextureWrapT, (int)All.ClampToEdge);
            int width;
            int height;
            int[] tex = GetTextureFromBitmapResource(context, resourceId, out width, out height);
            GL.TexImage2D(All.Texture2D, 0, (int)All.Rgba, width, height, 0, All.Rgba, All.UnsignedByte, tex);
        }


        private static int[] GetTextureFromBitmapResource(Context context, int resourceId, out int width, out int height)
        {
            // The using block disposes the bitmap once its pixels are copied, including when an
            // error is rethrown.
            using (Android.Graphics.Bitmap tex_bmp = Android.Graphics.BitmapFactory.DecodeResource(context.Resources, resourceId))
            {
                try
                {
                    width = tex_bmp.Width;
                    height = tex_bmp.Height;

                    int[] texAry = new int[width * height];
                    // The offset of length-width and the stride of -width write the first bitmap
                    // row into the last slot, so the image ends up flipped vertically to fit GL's
                    // bottom-left origin. For a 4x2 bitmap, row 0 lands at index 4 and row 1 at
                    // index 0.
                    tex_bmp.GetPixels(texAry, texAry.Length - width, -width, 0, 0, width, height);

                    All error = GL.GetError();
                    if (error != All.NoError)
                    {
                        string errString = error.ToString();
                        BpLog.LogToWp(LogPriority.Error, errString, true);
                        throw new Exception(errString);
                    }

                    return texAry;
                }
                catch (Exception ex)
                {
                    BpLog.LogToWp(LogPriority.Info, "GetTextureFromBitmapResource error: " + ex.Message, true);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Calls all of our Gl settings to prep OpenGL for rendering.
        /// </summary>
        private void SetUpGlSettings()
        {
            GL.ClearColor(0, 0, 0, 0);  // Clear ( background color )
            GL.Enable(All.CullFace);  // Enable back-face culling
            GL.Enable(All.DepthTest);  // enables Depth Testing
            // Lequal lets later geometry at equal depth still draw. Blending uses the source alpha
            // from the texture.
            GL.DepthFunc(All.Lequal);
            GL.Enable(All.Blend);
            GL.BlendFunc(All.SrcAlpha, All.OneMinusSrcAlpha);
        }

        /// <summary>
        /// This method is called when the Activity Window is dimensioned and/or resized. We need to setup our MVP matrix and our Gl viewport in here.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // MakeCurrent comes before DoRender so the immediate redraw goes to this view's
            // context at the new size.
            GL.Viewport(0, 0, Width, Height);
            StartProjection();
            this.MakeCurrent();
            DoRender();
        }
        private void StartOrtho()
        {
			Matrix.OrthoM(_projectionMatrix, 0, 0, // left
                                                Width, // right
                                                0, // bottom
                                                Height, // top
                                                WorldData.NearPlane,
                                                WorldData.FarPlane);
        }

        private void StartProjection()
        {
            float ratio = (float)Width / Height;
			// The half-height of the near plane comes from the angle. Width follows the aspect
			// ratio, so a 2:1 screen gets left/right twice top/bottom.
			float top = (float)(System.Math.Tan(WorldData.MiddleOfFieldOfView) * WorldData.NearPlane);
			float bottom = -top;
			float left = ratio * bottom;
			float right = ratio * top;
			
			Matrix.FrustumM(_projectionMatrix, 0, 
			                           left, 
			                           right, 
			                           bottom, 
			                           top, 
			                           WorldData.NearPlane, 
			                           WorldData.FarPlane);
        }

        private void InitCamera()
        {
            // Starting eye position. The radius is the one used for all collision and feeler
            // tests.
            _camera.Eye = new Vector3(0, 3, 4);
            _camera.Radius = WorldData.CameraRadius;
        }
        #endregion

        #region Private Game Loop Functions


        private void FireLaser(float x, float y)
        {
            _shipLaserDirection = GetScreentoWorldRay(new Vector2(x, y));
            float diffTicks = DateTime.UtcNow.Ticks - _previousLaserTicks;
            // Shots less than 0.25 s apart are ignored. The ray direction above is still updated,
            // so a beam already showing follows the latest tap.
            if (diffTicks > WorldData.LaserTime * TimeSpan.TicksPerSecond)
            {
                _previousLaserTicks = DateTime.UtcNow.Ticks;
                SoundManager.PlaySound(SoundManager.Sound.LaserBlast, 0.75f, 0, 0.4f);
                // The index cycles through the ship's laser start offsets, so successive shots
                // alternate muzzles.
                _laserCount = (_laserCount + 1) % WorldData.ShipLazerStartOffsets.Length;

                if (WorldData.AllowVibration && Vibrator != null)
                {
					// Vibration lengths are in milliseconds. Vibration is skipped when no Vibrator
					// is set or it is disabled.
					Vibrator.Vibrate(22);
				}
                
                _console.AmmoCount--;
                // When the count drops below zero it refills to TotalShipLasers, so ammunition
                // never blocks firing.
                if (_console.AmmoCount == -1)
                {
                    _console.AmmoCount = WorldData.TotalShipLasers;
                }

                // test if lazer hits one of the enemies. Yes, it is possible to be shooting over their head.
                foreach (Bot bot in _tunnel.Bots)
                {
                    TestLaserBotHit(bot);
                }
            }
        }

        /// <summary>
        /// Only bots ahead of the eye and within ShipLaserRange along Y are tested. The bot's first
        /// six vertices are treated as two triangles, and the first hit kills the bot outright.
        /// </summary>
        private void TestLaserBotHit(Bot bot)
        {
			if (bot.Alive /*bot is within range*/
				&& bot.Center.Y > _camera.Eye.Y
				&& bot.Center.Y < (_camera.Eye.Y + WorldData.ShipLaserRange))
            {
                Vector3 shipOrigin = _camera.Eye + WorldData.ShipLazerStartOffsets[_laserCount];
				// The ray end mirrors the start offset, which matches the beam that DoLasers draws
				// for the same shot.
				Vector3 rayEnd = _camera.Eye + _shipLaserDirection * WorldData.ShipLaserRange - WorldData.ShipLazerStartOffsets[_laserCount];
				List<Vertex> verts = bot.GetNextVertexBatch();
				Vector3 v1 = new Vector3(verts[0].PosX, verts[0].PosY, verts[0].PosZ);
				Vector3 v2 = new Vector3(verts[1].PosX, verts[1].PosY, verts[1].PosZ);
				Vector3 v3 = new Vector3(verts[2].PosX, verts[2].PosY, verts[2].PosZ);
				Vector3 outputLocation = new Vector3();
                if (IntersectionHelper.TestRayTriangle(shipOrigin, rayEnd, v1, v2, v3, ref outputLocation))
                {
                    bot.HitPoints = 0;
                    return;
                }

				v1 = new Vector3(verts[3].PosX, verts[3].PosY, verts[3].PosZ);
				v2 = new Vector3(verts[4].PosX, verts[4].PosY, verts[4].PosZ);
				v3 = new Vector3(verts[5].PosX, verts[5].PosY, verts[5].PosZ);
                if (IntersectionHelper.TestRayTriangle(shipOrigin, rayEnd, v1, v2, v3, ref outputLocation))
                {
                    bot.HitPoints = 0;
                }
            }
        }


        /// <summary>
        /// Determines which bots are close enough too shoot at the camera. If they are close enough, they get a chance to fire 
        /// their laser at the camera.
        /// 
        /// Also note, if we can draw a laser, but we aren't currently rendering a bot, we won't have to render a bot. In other words, the laser might render without the bot.
        /// </summary>
        private void DoLasers()
        {
            // The laser batch is rebuilt from empty every update. When no beam is on, the laser
            // draw call is skipped.
            _laserVerts = new Vertex[0];
            foreach (Bot bot in _tunnel.Bots)
            {
                //test to determine which bot lazers need to be rendered
                //1: alive (of course)
                //2: the bot is within the viewing area
                //3: the eye is positioned directly under the bot
                if (bot.Alive 
                    && bot.Center.Y > _camera.Eye.Y
                    && (bot.Center.Y - _camera.Eye.Y) < bot.Range
                    && _camera.Eye.X >= bot.MinXFire
                    && _camera.Eye.X <= bot.MaxXFire)
                {
                    //lets give the laser a chance to fire
                    if (bot.AttemptFire())
                    {
                        FireBotLaser(bot);
                    }

                    //render the laser
                    if (bot.LaserIsOn)
                    {
                        _laser.PrepareVerts(_camera.Eye + bot.LaserHitOffset,
                                            bot.Center,
                                            _camera.Eye,
                                            WorldData.BotLaserThickness,
                                            TextureManager.TextureMap[TextureId.BotLaserBeam]);
                        _laserVerts = _laser.Verts.ToArray();
                    }
                }
            }


            //ship laser
            if (_shipLaserOn)
            {
                _laser.PrepareVerts(_camera.Eye + WorldData.ShipLazerStartOffsets[_laserCount],
							        _camera.Eye + _shipLaserDirection * WorldData.ShipLaserRange - WorldData.ShipLazerStartOffsets[_laserCount],
                                    _camera.Eye,
                                    WorldData.ShipLaserThickness,
                                    TextureManager.TextureMap[TextureId.LaserBeam]);
                _laserVerts = _laser.Verts.ToArray();
            }
        }

        /// <summary>
        /// fires our bot's laser and plays associated sounds and vibrations.
        /// </summary>
        /// <param name="bot"></param>
        private void FireBotLaser(Bot bot)
        {
            SoundManager.PlaySound(SoundManager.Sound.BotLaserBlast, 0.5f, 0, 0.05f);
            // A shot costs shields only when LaserIsHitting. The sound plays either way.
            if (bot.LaserIsHitting)
            {
                if (WorldData.AllowVibration && Vibrator != null)
                {
                    Vibrator.Vibrate(19);
                }

                _console.ShieldsPercent -= bot.Dammage;
            }
        }


        private void DoUpdate()
        {
            // Any GL error left from the previous frame stops the game with an exception instead
            // of continuing.
            All error = GL.GetError();
            if (error != All.NoError)
            {
                string errString = error.ToString();
                BpLog.LogToWp(LogPriority.Error, errString, true);
                throw new Exception(errString);
            }

            // The ship laser beam stays visible for 0.25 s after the last shot. FireLaser uses the
            // same interval as its cooldown.
            float diffTicks = DateTime.UtcNow.Ticks - _previousLaserTicks;
            _shipLaserOn = diffTicks < WorldData.LaserTime * TimeSpan.TicksPerSecond;

            // Any gap over 100 ms, such as after a pause,
            // is replaced by one 30 fps frame of 33.3 ms, so the camera does not jump. The level
            // timer also advances by this clamped value.
            float frameTicks = DateTime.UtcNow.Ticks - _previousTicks;
            // limit the frameTicks if we've pause the game
            if (frameTicks > 100 * TimeSpan.TicksPerMillisecond)
            {
                frameTicks = 33.333333333f * TimeSpan.TicksPerMillisecond;
            }
            _previousTicks = DateTime.UtcNow.Ticks; 
            // Ticks to seconds. For example, 333,333 ticks (33.3 ms) gives 0.0333 s.
            float seconds = frameTicks / TimeSpan.TicksPerSecond;

            // The camera, tunnel, collisions, lasers and console all freeze once the level is won
            // or lost.
            if (!IsEndState()) // only update if the level has progressed
            {
                _camera.Update(seconds);

				Vector3 turnDirection = new Vector3();
                turnDirection.X = WorldData.GetTurnSpeed() * SensorValues.X;
                turnDirection.Z = WorldData.GetTurnSpeed() * SensorValues.Y;
                turnDirection.Y = WorldData.YAcceleration;
                if(WorldData.InvertUpDown)
                {
                    turnDirection.Z = -turnDirection.Z;
                }
                _camera.AddForce(turnDirection, seconds);

                _tunnel.PrepareVerts(_camera.Eye, WorldData.RenderDistance);
                _wallVerts = _tunnel.WallVerts.ToArray();
                _doorVerts = _tunnel.DoorBotVerts.ToArray();

                DoCollisionDetection(seconds);

                // Vibrates on every update in which the camera is dragging along a wall.
                if (WorldData.AllowVibration && _camera.IsDragging && Vibrator != null)
                {
                    Vibrator.Vibrate(90);
                }

                DoLasers();

                // Speed is reported against 28 units per second. The engine pitch goes from 0.25
                // at rest to 1.0 at 28.
                _console.SpeedPercent = _camera.Yvelocity / WorldData.YMaxVelocity;
                _console.TimerTicks += (long)frameTicks;
                _consoleVerts = _console.GetNextVertexBatch(_camera.Eye).ToArray();

                SoundManager.SetVolume(SoundManager.Sound.Engine, 1);
                SoundManager.SetRate(SoundManager.Sound.Engine, 0.25f + 0.75f * _camera.Yvelocity / WorldData.YMaxVelocity);

                // matrix math for draw
                Matrix.SetIdentityM(_modelMatrix, 0);

                Matrix.SetIdentityM(_mvMatrix, 0);
                Matrix.MultiplyMM(_mvMatrix, 0, _camera.ViewMatrix, 0, _modelMatrix, 0);
                Matrix.InvertM(_mvInversMatrix, 0, _mvMatrix, 0);
                Matrix.TransposeM(_mvInverseTransposeMatrix, 0, _mvInversMatrix, 0);

                Matrix.MultiplyMM(_mvpMatrix, 0, _projectionMatrix, 0, _mvMatrix, 0);

                // This is checked after the step that may have reached the end or emptied the
                // shields. Once the end state holds, neither update nor render run this block
                // again, so EndLevel is called from here only once.
                if (IsEndState())
                {
                    // find parent activity and call LevelComplete();
                    ((TunnelActivity)this.Context).EndLevel();
                }
            }
        }


        /// <summary>
        /// Visits all of the wall and door verts. If the eye is close enough to any verts, it pushes the eye outside of the verts, simulating wall collisions.
        /// 
        /// Also give feedback to the player by adding colored ticks in the direction of the eye's bounce.
        /// </summary>
        /// <param name="seconds"></param>

        private void DoCollisionDetection(float seconds)
        {
            // This runs in two passes. The first keeps triangles that touch a sphere enlarged by
            // CameraPadding. The second resolves contact with the true radius and runs the feeler
            // rays against the same short list.
            Vector3 outputLocation = new Vector3();

                // test walls against cameras
                List<Vertex> listToTest = new List<Vertex>();
			    // Vertices are read in groups of three. A trailing group of one or two vertices is
			    // ignored.
			    for(int i=0; i < _wallVerts.Length - 2; i+=3)
			    {
                    if (IntersectionHelper.TestSphereTriangle(_camera.Eye,
                                                              _camera.Radius * WorldData.CameraPadding,
                                                              new Vector3(_wallVerts[i].PosX, _wallVerts[i].PosY, _wallVerts[i].PosZ),
												              new Vector3(_wallVerts[i + 1].PosX, _wallVerts[i + 1].PosY, _wallVerts[i + 1].PosZ),
	                                                          new Vector3(_wallVerts[i + 2].PosX, _wallVerts[i + 2].PosY, _wallVerts[i + 2].PosZ),
	                                                          ref outputLocation))
			        {
                        listToTest.Add(_wallVerts[i]);
                        listToTest.Add(_wallVerts[i+1]);
                        listToTest.Add(_wallVerts[i+2]);
			        }
			    }

                // test doors against cameras
			    for(int i=0; i < _doorVerts.Length-2; i+=3)
			    {
                    if (IntersectionHelper.TestSphereTriangle(_camera.Eye,
                                                              _camera.Radius * WorldData.CameraPadding,
                                                              new Vector3(_doorVerts[i].PosX, _doorVerts[i].PosY, _doorVerts[i].PosZ),
                                                              new Vector3(_doorVerts[i + 1].PosX, _doorVerts[i + 1].PosY, _doorVerts[i + 1].PosZ),
	                                                          new Vector3(_doorVerts[i + 2].PosX, _doorVerts[i + 2].PosY, _doorVerts[i + 2].PosZ),
	                                                          ref outputLocation))
			        {
                        listToTest.Add(_doorVerts[i]);
                        listToTest.Add(_doorVerts[i+1]);
                        listToTest.Add(_doorVerts[i+2]);
			        }
			    }

                for (int i = 0; i < listToTest.Count - 2; i += 3)
                { 
                    TestCollision(_camera.Eye, 
							      _camera.Radius, 
                                  new Vector3(listToTest[i].PosX, listToTest[i].PosY, listToTest[i].PosZ),
                                  new Vector3(listToTest[i + 1].PosX, listToTest[i + 1].PosY, listToTest[i + 1].PosZ),
                                  new Vector3(listToTest[i + 2].PosX, listToTest[i + 2].PosY, listToTest[i + 2].PosZ),
                                  new Vector3(listToTest[i].NormalX, listToTest[i].NormalY, listToTest[i].NormalZ),
							      seconds); 
			    }

                TestFeelerCollisions(listToTest);
        }


        /// <summary>
        /// Clears all four damage indicators, then sets each side that a feeler ray crosses.
        /// Returns true if any side was hit.
        /// </summary>
        private bool TestFeelerCollisions(List<Vertex> vertsToTest)
        {
            _console.ShowDammageTop = false;
            _console.ShowDammageBottom = false;
            _console.ShowDammageLeft = false;
            _console.ShowDammageRight = false;

            bool test = false;
            
            // just test the center line on each side
            float xDimensionSize = _camera.Radius * WorldData.ShipCollisionLookAsideDistFactor;
            float feelerDepth = _camera.Radius * WorldData.CameraPadding;

            // Top lines
            Vector3[] topLine = new Vector3[] { _camera.Eye, _camera.Eye + new Vector3(0, 0, xDimensionSize), _camera.Eye + new Vector3(0, 0, _camera.Radius), _camera.Eye + new Vector3(0, feelerDepth, _camera.Radius) };

            // Bottom lines
            Vector3[] bottomLine = new Vector3[] { _camera.Eye, _camera.Eye + new Vector3(0, 0, -xDimensionSize), _camera.Eye + new Vector3(0, 0, -_camera.Radius), _camera.Eye + new Vector3(0, feelerDepth, -_camera.Radius) };

            // Left lines
            Vector3[] leftLine = new Vector3[] { _camera.Eye, _camera.Eye + new Vector3(-xDimensionSize, 0, 0), _camera.Eye + new Vector3(-_camera.Radius, 0, 0), _camera.Eye + new Vector3(-_camera.Radius, feelerDepth, 0) };

            // Right lines
            Vector3[] rightLine = new Vector3[] { _camera.Eye, _camera.Eye + new Vector3(xDimensionSize, 0, 0), _camera.Eye + new Vector3(_camera.Radius, 0, 0), _camera.Eye + new Vector3(_camera.Radius, feelerDepth, 0) };

            for (int i = 0; i < vertsToTest.Count - 2; i += 3)
            {
                Vector3 v1 = new Vector3(vertsToTest[i].PosX, vertsToTest[i].PosY, vertsToTest[i].PosZ);
                Vector3 v2 = new Vector3(vertsToTest[i + 1].PosX, vertsToTest[i + 1].PosY, vertsToTest[i + 1].PosZ);
                Vector3 v3 = new Vector3(vertsToTest[i + 2].PosX, vertsToTest[i + 2].PosY, vertsToTest[i + 2].PosZ);
                Vector3 outputLocation = new Vector3();

                if (IntersectionHelper.TestRayTriangle(topLine[0], topLine[1], v1, v2, v3, ref outputLocation)
                    || IntersectionHelper.TestRayTriangle(topLine[2], topLine[3], v1, v2, v3, ref outputLocation))
                {
                    _console.ShowDammageTop = true;
                    test = true;
                }

                if (IntersectionHelper.TestRayTriangle(bottomLine[0], bottomLine[1], v1, v2, v3, ref outputLocation)
                    || IntersectionHelper.TestRayTriangle(bottomLine[2], bottomLine[3], v1, v2, v3, ref outputLocation))
                {
        		    _console.ShowDammageBottom = true;
                    test = true;
                }

                if (IntersectionHelper.TestRayTriangle(leftLine[0], leftLine[1], v1, v2, v3, ref outputLocation)
                    || IntersectionHelper.TestRayTriangle(leftLine[2], leftLine[3], v1, v2, v3, ref outputLocation))
                {
                    _console.ShowDammageLeft = true;
                    test = true;
                }

                if (IntersectionHelper.TestRayTriangle(rightLine[0], rightLine[1], v1, v2, v3, ref outputLocation)
                    || IntersectionHelper.TestRayTriangle(rightLine[2], rightLine[3], v1, v2, v3, ref outputLocation))
                {
                    _console.ShowDammageRight = true;
                    test = true;
                }
            }

            return test;
        }


        /// <summary>
        /// Pushes the eye out of a triangle it overlaps. Returns true when there was contact.
        /// Contact also sets IsDragging, and it sets ShouldStop when the surface normal points
        /// almost straight back along -Y.
        /// </summary>
        private bool TestCollision(Vector3 cameraEye, float cameraRadius,
                    Vector3 v1, Vector3 v2, Vector3 v3,
                    Vector3 normal,
                    float seconds)
        {
            Vector3 outputLocation = new Vector3();
            bool didCollide = IntersectionHelper.TestSphereTriangle(cameraEye, cameraRadius, v1, v2, v3, ref outputLocation);

            if (didCollide)
            {
                //move outside of wall
				Vector3 direction = (cameraEye - outputLocation);
                float len = direction.Length;
				// Scales the contact-to-eye vector to the overlap depth. For example, with radius
				// 1 and the contact 0.6 away, the eye moves 0.4. len is zero only if the eye sits
				// exactly on the surface.
				direction = Vector3.Multiply(direction, (cameraRadius-len) / len);
				float dotResult = Vector3.Dot(Vector3.Normalize(direction), normal);
                // If the push points against the wall normal, it is flipped so the eye always ends
                // on the normal's side.
                if (dotResult < 0.0f)
                {
                    direction = -direction;
                }
                _camera.Eye += direction;
                _camera.IsDragging = true;
                

				// stop the ship when we have hit the back wall
				// the player feels discouraged from flying backwards  
				float dotResult2 = Vector3.Dot(new Vector3(0, -1, 0), normal);
				// A dot product above 0.95 means the normal is within about 18 degrees of -Y.
				if(dotResult2 > 0.95f)
				{
					_camera.ShouldStop = true;
				}
            }

            return didCollide;
        }

        /// <summary>
        /// This method is delegated (added directly to the render thread's stack without any intermediaries!) in OnLoad(). 
        /// Make sure we only render if the level has progressed.
        /// </summary>
        private void DoRender()
        {
            if (!IsEndState())
            {
                GL.Clear((int)All.ColorBufferBit | (int)All.DepthBufferBit);  // Clear Screen And Depth Buffer

                GL.UseProgram(_programHandle);

                // activate textures here to avoid overload
                for (int i = 0; i < (int)SpriteSheet.Max; ++i)
                {
                    ActivateTexture(i);
                }
                for (int i = 0; i < (int)SpriteSheet.Max; ++i)
                {
                    GL.Uniform1(_textureHandles[i], i);
                }

                GL.UniformMatrix4(_mvMatrixHandle, 1, false, _mvMatrix);
                GL.UniformMatrix4(_mvInverseTransposeMatrixHandle, 1, false, _mvInverseTransposeMatrix);
                GL.UniformMatrix4(_mvpMatrixHandle, 1, false, _mvpMatrix);
                // The light sits at the eye, so lighting acts as a headlamp.
                GL.Uniform3(_lightPosHandle, _camera.Eye.X, _camera.Eye.Y, _camera.Eye.Z);

                // buffers
                // walls
                GL.BindBuffer(All.ArrayBuffer, _wallVertexBufferHandle);
                // The new vertex data replaces the start of the fixed buffer each frame, and only
                // that many vertices are drawn.
                GL.BufferSubData<Vertex>(All.ArrayBuffer, new IntPtr(0), new IntPtr(_wallVerts.Length * WorldData.SizeOfVertex), _wallVerts);
                // Attribute pointers refer to the currently bound buffer, so they must be set
                // again after every bind.
                SetUpVertexAttribPointers();
                GL.DrawArrays(All.Triangles, 0, _wallVerts.Length);

                // doors
                GL.BindBuffer(All.ArrayBuffer, _doorVertexBufferHandle);
                GL.BufferSubData<Vertex>(All.ArrayBuffer, new IntPtr(0), new IntPtr(_doorVerts.Length * WorldData.SizeOfVertex), _doorVerts);
                SetUpVertexAttribPointers();
                GL.DrawArrays(All.Triangles, 0, _doorVerts.Length);

                // lasers
                if (_laserVerts.Length > 0)
                {
                    GL.BindBuffer(All.ArrayBuffer, _laserVertexBufferHandle);
                    GL.BufferSubData<Vertex>(All.ArrayBuffer, new IntPtr(0), new IntPtr(_laserVerts.Length * WorldData.SizeOfVertex), _laserVerts);
                    SetUpVertexAttribPointers();
                    GL.DrawArrays(All.Triangles, 0, _laserVerts.Length);
                }

                // console
                GL.BindBuffer(All.ArrayBuffer, _consoleVertexBufferHandle);
                GL.BufferSubData<Vertex>(All.ArrayBuffer, new IntPtr(0), new IntPtr(_consoleVerts.Length * WorldData.SizeOfVertex), _consoleVerts);
                SetUpVertexAttribPointers();
                GL.DrawArrays(All.Triangles, 0, _consoleVerts.Length);

                SwapBuffers();

                // Reset to default, so we won't accidentally modify a buffer we didnt call BindBuffer on
                GL.BindBuffer(All.ArrayBuffer, 0);
            }
        }

        private void ActivateTexture(int textureId)
        {
            // Only the first eight texture units are mapped below. Negative ids are not switched,
            // but they still index _textureIds.
            if (textureId > 7)
            {
                string errString = "ActivateTexture can only activate 8 textures";
                BpLog.LogToWp(LogPriority.Error, errString, true);
                throw new InvalidOperationException(errString);
            }

            switch (textureId)
            {
                case 0: GL.ActiveTexture(All.Texture0);
                    break;
                case 1: GL.ActiveTexture(All.Texture1);
                    break;
                case 2: GL.ActiveTexture(All.Texture2);
                    break;
                case 3: GL.ActiveTexture(All.Texture3);
                    break;
                case 4: GL.ActiveTexture(All.Texture4);
                    break;
                case 5: GL.ActiveTexture(All.Texture5);
                    break;
                case 6: GL.ActiveTexture(All.Texture6);
                    break;
                case 7: GL.ActiveTexture(All.Texture7);
                    break;
            }

            GL.BindTexture(All.Texture2D, _textureIds[textureId]);
        }


        /// <summary>
        /// Call this function after you bind a vertex buffer, and before you draw
        /// in order to set the vertex attributes for the draw call.
        /// 
        /// This function sets up the vertex attrib pointers for the shader, so that the shader knows how to
        /// interpret the vertex list. The GL.VertexAttribPointer function signature is in this format:
        /// 
        /// void OpenTK.Graphics.ES20.GL.VertexAttribPointer (int indx, 
        ///                                                   int size, 
        ///                                                   All type, 
        ///                                                   bool normalized, 
        ///                                                   int stride, 
        ///                                                   IntPtr ptr)
        /// 
        /// Following each call, GL.EnableVertexAttribArray is called with the vertex data handle as the 
        /// single parameter (the vertex data handle is the 'indx' from the function above)
        /// </summary>
        private void SetUpVertexAttribPointers()
        {
            int offset = 0;

            // The offsets add up to 3+3+2+2+3+3+1+1 = 18 floats per vertex. The Vertex struct and
            // WorldData.SizeOfVertex must match that layout, because SizeOfVertex is used as the
            // stride for every attribute.
            GL.VertexAttribPointer((int)VertexDataHandle.VertPosition,
                                    WorldData.PositionDataSize,
                                    All.Float,
                                    false,
                                    WorldData.SizeOfVertex,
                                    new IntPtr(offset * sizeof(float)));
            GL.EnableVertexAttribArray((int)VertexDataHandle.VertPosition);
            offset += WorldData.PositionDataSize;

            GL.VertexAttribPointer((int)VertexDataHandle.VertNormal,
                                    WorldData.NormalDataSize,
                                    All.Float,
                                    false,
                                    WorldData.SizeOfVertex,
                                    new IntPtr(offset * sizeof(float)));
            GL.EnableVertexAttribArray((int)VertexDataHandle.VertNormal);
            offset += WorldData.NormalDataSize;

            GL.VertexAttribPointer((int)VertexDataHandle.VertTexColorCoord,
                                    WorldData.UvColorDataSize,
                                    All.Float,
                                    false,
                                    WorldData.SizeOfVertex,
                                    new IntPtr(offset * sizeof(float)));
            GL.EnableVertexAttribArray((int)VertexDataHandle.VertTexColorCoord);
            offset += WorldData.UvColorDataSize;

			GL.VertexAttribPointer((int)VertexDataHandle.VertTexNormalCoord,
		                        WorldData.UvNormalDataSize,
		                        All.Float,
		                        false,
		                        WorldData.SizeOfVertex,
		                        new IntPtr(offset*sizeof(float)));  
			GL.EnableVertexAttribArray((int)VertexDataHandle.VertTexNormalCoord);
			offset += WorldData.UvNormalDataSize;

			GL.VertexAttribPointer((int)VertexDataHandle.VertTangent,
		                        WorldData.TangentDataSize,
		                        All.Float,
		                        false,
		                        WorldData.SizeOfVertex,
		                        new IntPtr(offset*sizeof(float)));  
			GL.EnableVertexAttribArray((int)VertexDataHandle.VertTangent);
			offset += WorldData.TangentDataSize;

			GL.VertexAttribPointer((int)VertexDataHandle.VertBitangent,
		                        WorldData.BitangentDataSize,
		                        All.Float,
		                        false,
		                        WorldData.SizeOfVertex,
		                        new IntPtr(offset*sizeof(float)));  
			GL.EnableVertexAttribArray((int)VertexDataHandle.VertBitangent);
			offset += WorldData.BitangentDataSize;

			GL.VertexAttribPointer((int)VertexDataHandle.VertSpriteSheetId,
		                        WorldData.SpriteSheetIdDataSize,
		                        All.Float,
		                        false,
		                        WorldData.SizeOfVertex, 
		                        new IntPtr(offset*sizeof(float)));  
			GL.EnableVertexAttribArray((int)VertexDataHandle.VertSpriteSheetId);
			offset += WorldData.SpriteSheetIdDataSize;  

			GL.VertexAttribPointer((int)VertexDataHandle.VertProgramAlterationFlag,
		                        WorldData.ProgramAlterationFlagDataSize,
		                        All.Float,
		                        false,
		                        WorldData.SizeOfVertex, 
		                        new IntPtr(offset*sizeof(float)));   
			GL.EnableVertexAttribArray((int)VertexDataHandle.VertProgramAlterationFlag);
			offset += WorldData.ProgramAlterationFlagDataSize;
        }


        /// <summary>
        /// https://hub.jmonkeyengine.org/forum/topic/fixed-picking-in-3d/
        /// 
        /// This function does all sorts of special-case vector math to get a normalized vector projected from the eye, in the direction of the pixel coord
        /// Note, this game doesn't use any of that. To keep to returned ray at a 45 degree angle, we can get away with some less accurate versions
        /// of these calculations. Though, it isn't even the best way to do this. Since we don't even do any culling to the view, this should be fast enough
        /// </summary>
        /// <param name="screenCoordinates"></param>
        /// <returns></returns>
        public Vector3 GetScreentoWorldRay(Vector2 screenCoordinates)
        {
            Vector3 retRay = new Vector3();
            // The screen x value, 0..1, is mapped to -1..1 and scaled by the aspect ratio and
            // tan(FieldOfView/2). Y is fixed at 1.5 as the forward depth.
            retRay.X = (screenCoordinates.X-0.5f)*2.0f * ((float)Width / Height) * (float)System.Math.Tan(WorldData.FieldOfView/2.0);
            retRay.Y = 1.5f;
            // The sign is negated because screen y grows downward while world Z grows upward. A
            // tap at the center (0.5,0.5) gives (0,1.5,0), which normalizes to (0,1,0).
            retRay.Z = (screenCoordinates.Y-0.5f)*2.0f * -(float)System.Math.Tan(WorldData.FieldOfView/2.0);
            retRay.Normalize();
            return retRay;
        }

        #endregion

    }

}
