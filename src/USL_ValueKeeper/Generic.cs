namespace ESSTATUS.USL_ValueKeeper
{
    /// <summary>
    /// Values shared across the program's calculations.
    /// </summary>
    public static class Generic
    {
        public static double zhatmax, zhatmin;
        public static int iii;
    }
}
