/*
 * Collects one frame of player input into public flags, which the game reads after calling
 * GetState. Arrow keys are read first. An analog axis past 0.1 then replaces all four direction
 * flags, and Fire2 or the Fire flag set Space. During play the on-screen joystick can add
 * directions and fire. The nested DeviceRotation turns on the gyroscope the first time it is read
 * and converts its attitude for GetAngleByDeviceAxis.
 */
using UnityEngine;

namespace Platformer
{
  public class GameControl
  {
      public bool Escape;
      public bool Back;
      public bool Space;
      public bool Fire;
      public bool Up;
      public bool Down;
      public bool Left;
      public bool Right;
      public bool StepLeft;
      public bool StepRight;
      public bool MouseDown;

      bool RunEnabled;

      public void GetState(bool booPlaying)
      {
          Escape = Input.GetKey(KeyCode.Escape);
          Space = Input.GetKey(KeyCode.Space);
          Up = Input.GetKey(KeyCode.UpArrow);
          Down = Input.GetKey(KeyCode.DownArrow);
          Left = Input.GetKey(KeyCode.LeftArrow);
          Right = Input.GetKey(KeyCode.RightArrow);
          StepLeft = Input.GetKey(KeyCode.Q);
          StepRight = Input.GetKey(KeyCode.E);
		  
		  // The axes override the arrow keys as a group. With horizontal at 0.5 and vertical at 0,
		  // Up becomes false even while the up arrow is held.
		  if ( Input.GetAxis("Horizontal") < -0.1 || Input.GetAxis("Horizontal") > 0.1 || Input.GetAxis("Vertical") < -0.1 || Input.GetAxis("Vertical") > 0.1 )
		  {
		  	Right = Input.GetAxis("Horizontal") > 0.1 ? true : false;
			Left =Input.GetAxis("Horizontal") < -0.1 ? true : false;
			Up =Input.GetAxis("Vertical") > 0.1 ? true : false;
			Down = Input.GetAxis("Vertical") < -0.1 ? true : false;			
		  }
		  
          GetGyroState(booPlaying);

          if (Input.GetButton("Fire2"))
          {
              Space = true;
          }
          if (Fire)
          {
              Space = true;
          }
          // Joystick input only sets flags to true, so keyboard and axis results stay.
          if (booPlaying)
            SetKeyStatesJoy();
      }


    public void GetGyroState(bool booPlaying)
    {
    }

    /// <summary>
    /// Removes the swing of the given axis from the attitude and keeps its twist. The up axis
    /// returns the yaw, and the right axis returns the pitch, mirrored when the yaw lies between 90
    /// and 270 degrees.
    /// </summary>
    private float GetAngleByDeviceAxis(Vector3 axis)
    {
      var attitude = DeviceRotation.Get();
      var inverse = Quaternion.Inverse(Quaternion.FromToRotation(axis, attitude * axis));
      var angles = (inverse * attitude).eulerAngles;
      var angle = angles.z;

      if (axis == Vector3.up)
      {
        angle = angles.y;
      }
      if (axis == Vector3.right)
      {
        if (angles.y > 90f && angles.y < 270f)
          angle = 180f - angles.x;
        else
          angle = angles.x;
      }
      return angle;
    }

      private void SetKeyStates(float x, float y)
      {
          // The left half of the screen fires. On the right half, with width 1800 the ball goes
          // Right above x 1650 and Left below 1600, using integer division. With height 960, Up is
          // set above y 120 and Down below 60.
          if (x < Camera.main.pixelWidth / 2)
          {
              Space = true;
          }
          else
          {
              if (x > Camera.main.pixelWidth - Camera.main.pixelWidth / 12)
                  Right = true;
              else if (x < Camera.main.pixelWidth - Camera.main.pixelWidth / 18 * 2)
                  Left = true;
              if (y > Camera.main.pixelHeight / 16 * 2)
              {
                  Up = true;
              }
              if (y < Camera.main.pixelHeight / 16)
              {
                  Down = true;
              }
          }
      }

      private void SetKeyStatesJoy()
      {
          // The fire press is consumed here, so one press gives Space for one frame.
          if (VirtualJoystickRegion.Fire)
          {
              Space = true;
              VirtualJoystickRegion.Fire = false;
          }
          float normalX = VirtualJoystickRegion.VJRnormals.x;
          float normalY = VirtualJoystickRegion.VJRnormals.y;
          // The joystick must be pushed past 0.8 on an axis before a direction is set.
          float threshold = 0.8f;
          if (normalX > threshold)
          {
              Right = true;
          }
          else if (normalX < -threshold)
          {
              Left = true;
          }
          if (normalY > threshold)
          {
              Up = true;
          }
          if (normalY < -threshold)
          {
              Down = true;
          }
      }

      public void OnClickRun()
      {
          if (RunEnabled)
          {
              RunEnabled = false;
          }
          else
          {
              RunEnabled = true;
          }
      }
  static bool buttonPress = false;

    public static class DeviceRotation
    {
      private static bool gyroInitialized = false;

      public static bool HasGyroscope
      {
        get
        {
          return SystemInfo.supportsGyroscope;
        }
      }

      public static Quaternion Get()
      {
        // The gyroscope is set up on the first read; without one, identity is returned.
        if (!gyroInitialized)
        {
          InitGyro();
        }
        return HasGyroscope
          ? ReadGyroscopeRotation()
          : Quaternion.identity;
      }

      private static void InitGyro()
      {
        if (HasGyroscope)
        {
          Input.gyro.enabled = true;
          // About 60 readings per second.
          Input.gyro.updateInterval = 0.0167f;
        }

        gyroInitialized = true;
      }

      private static Quaternion ReadGyroscopeRotation()
      {
        // Multiplies the raw gyro attitude by fixed rotations on both sides to express it in the
        // scene's axes.
        return new Quaternion(0.5f, 0.5f, -0.5f, 0.5f) * Input.gyro.attitude * new Quaternion(0, 0, 1, 0);
      }
    }


  }
}
