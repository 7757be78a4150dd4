namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Per-point state on a player. ResetPerPointState calls it at every point start.
    /// </summary>
    internal interface IPointReset
    {
        void ResetForPoint();
    }
}
