namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// State tied to a player's stats. The ResetStats patch calls it after every stat reset.
    /// </summary>
    internal interface IStatReset
    {
        void OnStatsReset();
    }
}
