using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Projectile Dysfunction: a wobbling bullet whose turning is coherent
    /// through time — smooth noise instead of independent per-frame jolts,
    /// seeded per bullet.
    /// </summary>
    internal class WanderingBullet : MonoBehaviour
    {
        private const float MaxTurnRate = 720f;
        private const float Frequency = 3f;

        private MoveTransform move;
        private float noiseRow;
        private float age;

        internal void Init(float randomSeed)
        {
            move = GetComponent<MoveTransform>();
            // Each bullet explores its own region of the noise field.
            noiseRow = randomSeed * 997f;
        }

        private void Update()
        {
            if (move == null) { return; }
            // The game's frame time scaled by the bullet's own multiplier, so
            // a frozen bullet doesn't turn.
            float delta = TimeHandler.deltaTime * move.multiplier;
            if (delta <= 0f) { return; }
            age += delta;

            // Noise mapped from 0..1 to -1..1 keeps the turn within ±720 degrees a second; noise
            // of 0.75 over a 0.02 s step turns 7.2 degrees.
            float turn = (Mathf.PerlinNoise(noiseRow, age * Frequency) * 2f - 1f) * MaxTurnRate * delta;
            // Rotating about the z axis changes only the direction, never the speed.
            move.velocity = Quaternion.AngleAxis(turn, Vector3.forward) * move.velocity;
        }
    }
}
