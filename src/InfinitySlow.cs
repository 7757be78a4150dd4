using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Freezes a bullet in place instead of destroying it: MoveTransform only
    /// integrates velocity times its multiplier, so zeroing the multiplier
    /// holds the bullet still while its trails keep drawing. Release restores
    /// the multiplier and the trail times, then removes this component.
    /// </summary>
    internal class InfinitySlow : MonoBehaviour
    {
        private const float FrozenTrailTime = 3600f;
        private const float MinStreak = 0.6f;

        private MoveTransform move;
        private RemoveAfterSeconds lifetime;
        private TrailRenderer[] trails;
        private float[] trailTimes;
        private float baseMultiplier;
        private float frozenSeconds;
        private bool captured;
        private bool frozen;

        private void Awake()
        {
            move = GetComponent<MoveTransform>();
            lifetime = GetComponent<RemoveAfterSeconds>();
            // Captured in Awake, so the saved multiplier is the one from before any freeze.
            Capture();
        }

        private void Capture()
        {
            // Only the first capture counts, so freezing again never saves zero as the base.
            if (captured || move == null) { return; }
            baseMultiplier = move.multiplier;
            captured = true;
        }

        internal void Freeze()
        {
            Capture();
            if (move == null) { return; }
            move.multiplier = 0f;
            // Trails and lifetime are taken on the first freeze only; later calls just hold the
            // multiplier at zero and restore the lifetime.
            if (!frozen)
            {
                frozen = true;
                HoldTrails();
                if (lifetime != null) { frozenSeconds = lifetime.seconds; }
            }
            // The lifetime never drops below what it was when first frozen.
            if (lifetime != null && lifetime.seconds < frozenSeconds) { lifetime.seconds = frozenSeconds; }
        }

        // Trails too short to show a streak get one of MinStreak length
        // behind the bullet, and every trail is held for as long as the
        // bullet stays frozen.
        private void HoldTrails()
        {
            trails = GetComponentsInChildren<TrailRenderer>();
            trailTimes = new float[trails.Length];
            Vector3 velocity = move.velocity;
            float speed = velocity.magnitude;
            // This is the travel direction; a bullet that isn't moving gets no added point.
            Vector3 travel = speed > 0.001f ? velocity / speed : Vector3.zero;
            for (int i = 0; i < trails.Length; i++)
            {
                TrailRenderer trail = trails[i];
                if (trail == null) { continue; }
                trailTimes[i] = trail.time;
                // For example, speed 10 with a 0.05 s trail draws 0.5 units, which is under 0.6,
                // so a point 0.6 behind the bullet is added.
                if (travel != Vector3.zero && speed * trail.time < MinStreak)
                {
                    trail.AddPosition(trail.transform.position - travel * MinStreak);
                }
                // The hour-long trail time keeps the points from fading while the bullet is
                // frozen.
                trail.time = FrozenTrailTime;
            }
        }

        internal void Release()
        {
            if (captured && move != null) { move.multiplier = baseMultiplier; }
            if (trails != null)
            {
                for (int i = 0; i < trails.Length; i++)
                {
                    // Only trails still at the frozen time are restored; a time changed elsewhere
                    // meanwhile is left as it is.
                    if (trails[i] != null && trails[i].time == FrozenTrailTime)
                    {
                        trails[i].time = trailTimes[i];
                    }
                }
            }
            // Removing the component means the saved values never outlive a release.
            Destroy(this);
        }
    }
}
