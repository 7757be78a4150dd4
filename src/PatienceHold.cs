namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// The 3s attack lockout: locked for the first three seconds of each
    /// fight.
    /// </summary>
    internal class PatienceHold : FightScoped
    {
        /// <summary>
        /// Elapsed restarts at each fight start, so every fight locks anew.
        /// </summary>
        internal bool Locked => Fighting && Elapsed < 3f;

        internal static PatienceHold Ensure(Player player) => EnsureOn<PatienceHold>(player);
    }
}
