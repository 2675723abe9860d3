/*
 * Picks a colour on a three-stop gradient. GradientPick rescales the fraction within its half to
 * 0–1, and ColorInterp blends every ARGB channel through LinearInterp.
 */
using System.Drawing;

namespace DORLELIO.Cliptest.Web.Data.Statistic
{
    public static class ColorHelper
    {
        public static int LinearInterp(int start, int end, double percentage)
        {
            // Example: 0 to 255 at 0.5 gives 127.5, which rounds to the even value 128.
            return start + (int)Math.Round(percentage * (end - start));
        }

        public static Color ColorInterp(Color start, Color end, double percentage)
        {
            // Color.FromArgb throws when a channel leaves 0–255, which a percentage outside 0–1
            // can cause.
            return Color.FromArgb(
                LinearInterp(start.A, end.A, percentage),
                LinearInterp(start.R, end.R, percentage),
                LinearInterp(start.G, end.G, percentage),
                LinearInterp(start.B, end.B, percentage));
        }

        public static Color GradientPick(double percentage, Color Start, Color Center, Color End)
        {
            // Example: 0.25 lands midway between Start and Center.
            if (percentage < 0.5)
            {
                return ColorInterp(Start, Center, percentage / 0.5);
            }
            if (percentage == 0.5)
            {
                return Center;
            }
            return ColorInterp(Center, End, (percentage - 0.5) / 0.5);
        }
    }
}
