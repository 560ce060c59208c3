/*
 * Turns raw axis readings into one-shot press events. Each method reads an axis through
 * Input.GetAxisRaw and returns true only on the call where the value newly reaches exactly +1 or
 * -1. It then stores that reading in its own static field for the next comparison. Every direction
 * keeps a separate last-value field, so Up and Down on the same axis do not disturb each other.
 * For correct edge detection each method must be called once per frame: a second call in the same
 * frame returns false, and not calling it while the axis is released leaves the old value stored,
 * so the next press is missed.
 */
using UnityEngine;

 public static class Axis
 {
    public static class Dpad
    {
        /// <summary>
        /// Each field holds the last raw value seen by its matching method. They start at 0, so an
        /// axis already held at full value registers on the first call.
        /// </summary>
        public static float lastYpos = 0f;
        public static float lastYneg = 0f;
        public static float lastXpos = 0f;
        public static float lastXneg = 0f;

        public static bool Up()
        {
            bool temp = false;

            float f = Input.GetAxisRaw("DPAD Vertical");
            // Readings 0, 1, 1, 0.5, 1 over five calls return false, true, false, false, true. A
            // value below 1, such as a partly tilted axis, never counts as a press.
            if(lastYpos != f && f == 1f)
            {
                temp = true;
            }
            lastYpos = f;

            return temp;
        }

        public static bool Down()
        {
            bool temp = false;
            float f = Input.GetAxisRaw("DPAD Vertical");
            // Same edge test as Up, but for the value -1. It keeps its own history, so calling Up
            // does not change what Down returns.
            if(lastYneg != f && f == -1f)
            {
                temp = true;
            }
            lastYneg = f;

            return temp;
        }

        public static bool Right()
        {
            bool temp = false;
            float f = Input.GetAxisRaw("DPAD Horizontal");
            if(lastXpos != f && f == 1f)
            {
                temp = true;
            }
            lastXpos = f;

            return temp;
        }

        public static bool Left()
        {
            bool temp = false;
            float f = Input.GetAxisRaw("DPAD Horizontal");
            if(lastXneg != f && f == -1f)
            {
                temp = true;
            }
            lastXneg = f;

            return temp;
        }
    }

    public static class RT
    {
        public static float lastRTpos = 0f;
        public static float lastRTneg = 0f;

        /// <summary>
        /// Returns true once when RT newly reads exactly 1, tracked in lastRTpos.
        /// </summary>
        public static bool Press()
        {
            bool temp = false;

            float f = Input.GetAxisRaw("RT");
            if(lastRTpos != f && f == 1f)
            {
                temp = true;
            }
            lastRTpos = f;

            return temp;
        }

        public static bool Cancel() //Funciona como un chequeo para la neutralidad del stick/pad/trigger/gatillo
        {
            // Uses lastRTneg, separate from Press, so Press and Cancel can both be polled on the
            // same axis in one frame without interfering.
            bool temp = false;

            float f = Input.GetAxisRaw("RT");
            if(lastRTneg != f && f == -1f)
            {
                temp = true;
            }
            lastRTneg = f;

            return temp;
        }
    }

        /// <summary>
        /// Same logic as RT but on the "LT" axis, with its own pair of fields.
        /// </summary>
        public static class LT
    {
        public static float lastLTpos = 0f;
        public static float lastLTneg = 0f;

        public static bool Press()
        {
            bool temp = false;

            float f = Input.GetAxisRaw("LT");
            if(lastLTpos != f && f == 1f)
            {
                temp = true;
            }
            lastLTpos = f;

            return temp;
        }

        public static bool Cancel() //Funciona como un chequeo para la neutralidad del stick/pad/trigger/gatillo
        {
            bool temp = false;

            float f = Input.GetAxisRaw("LT");
            if(lastLTneg != f && f == -1f)
            {
                temp = true;
            }
            lastLTneg = f;

            return temp;
        }
    }

    /// <summary>
    /// Same edge logic as Dpad, applied to the "Horizontal" and "Vertical" axes, with fields
    /// separate from Dpad's.
    /// </summary>
    public static class LeftStick
    {
        public static float lastYpos = 0f;
        public static float lastYneg = 0f;
        public static float lastXpos = 0f;
        public static float lastXneg = 0f;

        public static bool Up()
        {
            bool temp = false;

            float f = Input.GetAxisRaw("Vertical");
            // The comparison is exact, so an analog stick counts only when its raw value equals 1
            // precisely.
            if(lastYpos != f && f == 1f)
            {
                temp = true;
            }
            lastYpos = f;

            return temp;
        }

        public static bool Down()
        {
            bool temp = false;
            float f = Input.GetAxisRaw("Vertical");
            if(lastYneg != f && f == -1f)
            {
                temp = true;
            }
            lastYneg = f;

            return temp;
        }

        public static bool Right()
        {
            bool temp = false;
            float f = Input.GetAxisRaw("Horizontal");
            if(lastXpos != f && f == 1f)
            {
                temp = true;
            }
            lastXpos = f;

            return temp;
        }

        public static bool Left()
        {
            bool temp = false;
            float f = Input.GetAxisRaw("Horizontal");
            if(lastXneg != f && f == -1f)
            {
                temp = true;
            }
            lastXneg = f;

            return temp;
        }
    }
 }
