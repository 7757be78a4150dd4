using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Parked on a player by Death Note: once written, it kills its holder
    /// after ten seconds of actual play. The timer only runs while the player
    /// is playing, and it is cleared when the holder dies, the point resets,
    /// or the stats reset.
    /// </summary>
    internal class DeathNoteMark : MonoBehaviour, IPointReset, IStatReset
    {
        internal const float Delay = 10f;

        private CharacterData data;
        /// <summary>
        /// Minus one means unwritten; any value from zero up is the seconds left.
        /// </summary>
        private float remaining = -1f;

        private bool Written => remaining >= 0f;

        private void Awake()
        {
            data = GetComponent<CharacterData>();
            if (data == null) { data = GetComponentInParent<CharacterData>(); }
        }

        internal void Write()
        {
            // A second write neither restarts nor extends a running timer.
            if (Written) { return; }
            remaining = Delay;
            string name = data != null && data.view != null && data.view.Owner != null
                ? data.view.Owner.NickName
                : "a player";
            Debug.Log($"[Very Balanced Rounds Mod] Death Note: {name} dies in {Delay} seconds.");
        }

        private void Update()
        {
            if (!Written || data == null || data.player == null) { return; }
            if (data.dead)
            {
                // A holder who dies some other way loses the mark, so it can't kill them after a
                // revive.
                remaining = -1f;
                return;
            }
            // Time outside play doesn't count down.
            if (!data.isPlaying) { return; }

            remaining -= Time.deltaTime;
            if (remaining <= 0f)
            {
                // Cleared before the kill so that it fires only once.
                remaining = -1f;
                CardTools.KillInstantly(data.player);
            }
        }

        private void OnDisable()
        {
            // The holder died and the component went dark before the timer
            // elapsed — nothing left to do.
            if (data != null && data.dead) { remaining = -1f; }
        }

        public void ResetForPoint()
        {
            remaining = -1f;
        }

        public void OnStatsReset()
        {
            remaining = -1f;
        }

        internal static DeathNoteMark EnsureOn(Player player)
        {
            DeathNoteMark mark = player.GetComponent<DeathNoteMark>();
            return mark != null ? mark : player.gameObject.AddComponent<DeathNoteMark>();
        }
    }
}
