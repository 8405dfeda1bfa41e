/*
 * Maps an integer to FramesPerSecond by comparing it with the values of FPS_PAL and FPS_NTSC; any
 * other number throws ApplicationException naming it.
 */
using System;
using TORBENIX.Basics;
using Languages;

namespace TORBENIX.Projects
{
    public class FramesPerSecondHelper
    {
        public static FramesPerSecond Parse(int value)
        {
            if (value == (int)FramesPerSecond.FPS_PAL)
                return FramesPerSecond.FPS_PAL;

            if (value == (int)FramesPerSecond.FPS_NTSC)
                return FramesPerSecond.FPS_NTSC;

            throw new ApplicationException("not implemented " + value);
        }
    }
}
