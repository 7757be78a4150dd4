using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Seconds each player has been actually playing this point — alive and
    /// playing. Other cards read this instead of keeping private clocks.
    /// Resets whenever a point's playing window opens and with the point.
    /// </summary>
    internal class PointTimer : MonoBehaviour, IPointReset
    {
        private CharacterData data;
        private bool wasPlaying;

        internal float Elapsed { get; private set; }

        private void Awake()
        {
            data = GetComponent<CharacterData>();
            if (data == null) { data = GetComponentInParent<CharacterData>(); }
        }

        private void Update()
        {
            // Unlike FightScoped, this has no player check, so the timer runs on any
            // CharacterData.
            if (data == null) { return; }
            bool playing = data.isPlaying && !data.dead;
            // The timer restarts on each rising edge of play, so a revive restarts it too.
            if (playing && !wasPlaying) { Elapsed = 0f; }
            if (playing) { Elapsed += Time.deltaTime; }
            wasPlaying = playing;
        }

        internal void ResetTimer() => Elapsed = 0f;

        public void ResetForPoint() => ResetTimer();

        internal static PointTimer EnsureOn(Player player)
        {
            PointTimer timer = player.GetComponent<PointTimer>();
            return timer != null ? timer : player.gameObject.AddComponent<PointTimer>();
        }
    }
}
