using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Common lifecycle for the cards' continuous-effect components: what to
    /// do while their holder is actually fighting. "Fighting" means the holder
    /// is playing and alive; effects switch off when that ends or with the
    /// point's reset.
    /// </summary>
    internal abstract class FightScoped : MonoBehaviour, IPointReset, IStatReset
    {
        protected CharacterData data;

        private bool wasFighting;

        protected float Elapsed { get; private set; }
        protected bool Fighting => wasFighting;
        protected Player Owner => data == null ? null : data.player;

        protected virtual void Awake()
        {
            data = GetComponent<CharacterData>();
            if (data == null) { data = GetComponentInParent<CharacterData>(); }
        }

        private void Update()
        {
            if (data == null || data.player == null) { return; }
            // Both conditions must hold; death or the end of play ends the fight.
            bool fighting = data.isPlaying && !data.dead;
            // The start hook runs before the first tick of the same frame, with Elapsed at zero.
            if (fighting && !wasFighting)
            {
                wasFighting = true;
                Elapsed = 0f;
                OnFightStart();
            }
            else if (!fighting && wasFighting)
            {
                EndFight();
            }

            if (fighting)
            {
                // Elapsed grows before the tick, so even the first tick sees one frame's time.
                Elapsed += Time.deltaTime;
                OnFightTick();
            }
        }

        // A holder disabled by death ends the fight here, since Update no
        // longer runs.
        private void OnDisable()
        {
            if (wasFighting && data != null && data.dead) { EndFight(); }
        }

        private void EndFight()
        {
            // Cleared first, so Fighting already reads false inside OnFightEnd.
            wasFighting = false;
            OnFightEnd();
        }

        /// <summary>Runs once as each point's fight begins.</summary>
        protected virtual void OnFightStart() { }

        /// <summary>Runs once as each point's fight ends, before cleanup.</summary>
        protected virtual void OnFightEnd() { }

        /// <summary>Runs every frame the holder is fighting.</summary>
        protected virtual void OnFightTick() { }

        /// <summary>Hook for accumulators — cleared by the point reset and
        /// the stats reset.</summary>
        protected virtual void ClearAccumulated() { }

        /// <summary>Stats-reset hook: forget whatever the component had
        /// applied, with no cleanup.</summary>
        protected virtual void ForgetApplied() { }

        public void ResetForPoint()
        {
            // End the fight before clearing its state, so undo amounts still
            // match what applied.
            if (wasFighting) { EndFight(); }
            // Cleared after the end hook, so the hook still sees the fight's final Elapsed.
            Elapsed = 0f;
            ClearAccumulated();
        }

        public void OnStatsReset()
        {
            // OnFightEnd is skipped here, and ForgetApplied drops the applied amounts instead of
            // undoing them. The next Update starts a fresh fight.
            wasFighting = false;
            Elapsed = 0f;
            ForgetApplied();
            ClearAccumulated();
        }

        /// <summary>Fetches or adds the component of a type on a player.</summary>
        protected static T EnsureOn<T>(Player player) where T : FightScoped
        {
            T component = player.GetComponent<T>();
            // There is at most one component of each type per player, and repeated calls return
            // the same one.
            return component != null ? component : player.gameObject.AddComponent<T>();
        }
    }
}
