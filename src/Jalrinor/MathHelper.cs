namespace Jalrinor.Maths
{
    public static class MathHelper
    {
        /// <summary>Whether a and b are at most tolerance apart.</summary>
        public static bool Equal(float a, float b, float tolerance)
        {
            return System.Math.Abs(a - b) <= tolerance;
        }
    }
}
