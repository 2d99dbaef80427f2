/*
 * Clamps a double into [min, max]; for example, 5 clamped to 0–3 gives 3.
 */
using System;
namespace GallaVik.Helpers
{
    public static class ZoomExtension
    {
        public static double Clamp(this double self, double min, double max)
        {
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
