/*
 * Models a camera that moves along the tunnel's Y axis. Update advances Eye by a clamped Y
 * velocity each frame, and AddForce shifts Eye sideways and sets the Y acceleration. ViewMatrix
 * rebuilds the look-at matrix only after Update has marked it dirty.
 */
using OpenTK;
using Android.OS;
using com.prilador.zentunnellite.Utils;

namespace com.prilador.zentunnellite.Cameras
{
    public class Camera
    {
		bool _dirty;

		public float Radius { get; set; }
		public Vector3 LookAt { get; set; }
		public Vector3 Up { get; set; }
		public Vector3 Eye { get; set; }
		public float Yvelocity { get; set; }
		public float Yacceleration { get; set; }

		

		/// <summary>
		/// ShouldStop and IsDragging are one-frame requests: callers must set them before each
		/// Update, which clears them. With a hypothetical DragForce of 5 and a 0.02 s frame,
		/// dragging scales the velocity by 0.9.
		/// </summary>
		public void Update(float seconds)
		{
			if (ShouldStop)
			{
				Yvelocity = 0;
			}
			else if (IsDragging)
			{
				Yvelocity *= 1 - seconds * WorldData.DragForce;
			}

			if (Yvelocity > WorldData.YMaxVelocity) // max tap speed
			{
				Yvelocity = WorldData.YMaxVelocity;
			}
			if (!ShouldStop && Yvelocity < WorldData.YMinVelocity) // min speed
			{
				Yvelocity = WorldData.YMinVelocity;
			}
			if (Yacceleration < 0)
			{
				Yacceleration = 0;
			}

			Eye = Eye + new OpenTK.Vector3(0, Yvelocity * seconds, 0);
			// Acceleration is added after the move, so it only affects the next frame's distance.
			Yvelocity += Yacceleration * seconds;

			LookAt = Eye + new OpenTK.Vector3(0, 10, 0);

			IsDragging = false;
			ShouldStop = false;
			

			_dirty = true;
		}

		public void AddForce(OpenTK.Vector3 force, float seconds)
		{
			Eye += new OpenTK.Vector3(force.X * seconds, 0, force.Z *seconds);
			// This replaces the acceleration rather than adding to it, and Update zeroes any
			// negative value.
			Yacceleration = force.Y * seconds;
		}


		public bool ShouldStop { get; set; }
		public bool IsDragging { get; set; }

		
		float[] _viewMatrix = new float[16];
		public float[] ViewMatrix
		{ 
			get 
			{ 
				// The same array is refilled in place, so callers holding it see later updates.
				if (_dirty)
				{
					_dirty = false;
					UpdateLookAt();
				}
				return _viewMatrix;
			}
			private set { _viewMatrix = value; }
	    }

        public Camera()
        {
            Radius = 1;
            Eye = new Vector3(0, 0, 0);
            Yvelocity = 0;
			Yacceleration = 0;
            LookAt = new Vector3(0, 1, 0);
            Up = new Vector3(0, 0, 1);
        }

		// build view matrix
		public void UpdateLookAt()
		{
			// OpenGL wants the this other matrix for look at...
			Android.Opengl.Matrix.SetLookAtM(_viewMatrix, 0, Eye.X, Eye.Y, Eye.Z, LookAt.X, LookAt.Y, LookAt.Z, Up.X, Up.Y, Up.Z);
		}
    }
}
