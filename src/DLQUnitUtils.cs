namespace BelviVan
{
    /// <summary>
    /// Converts to the host's internal length unit, the foot.
    /// </summary>
    public static class DLQUnitUtils
    {
        public static double MmToFeet(double mm)
        {
            return mm / 304.8;
        }
    }
}
