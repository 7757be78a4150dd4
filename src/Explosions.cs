/*
 * Creates explosions for card effects by borrowing an explosion effect that already exists in the
 * game's card pool. Prefab finds and caches that effect once the pool is populated, preferring the
 * cards listed in preferredSources. Detonate spawns the effect on every client but gives it damage
 * only on the owning client. When no effect exists, Detonate falls back to AreaDamage, which hits
 * hostile fighting players in range directly. DetonateAfter is a coroutine that waits and then
 * detonates at the victim's current position, provided the victim is still fighting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnboundLib;

namespace VeryBalancedRoundsMod
{
    internal static class Explosions
    {
        /// <summary>
        /// Earlier entries rank higher, and an explosion from any unlisted card ranks below both.
        /// </summary>
        private static readonly string[] preferredSources = { "Supernova", "Explosive Bullet" };
        private static GameObject prefab;
        /// <summary>
        /// Set only once the pool has cards, so calls made before the pool is filled don't lock in
        /// a failed search; after a search that finds nothing, Prefab keeps returning null.
        /// </summary>
        private static bool searchedPopulatedPool;

        internal static GameObject Prefab
        {
            get
            {
                if (prefab != null)
                    return prefab;
                if (searchedPopulatedPool)
                    return null;

                var choice = CardChoice.instance;
                if (choice == null || choice.cards == null || choice.cards.Length == 0)
                    return null;

                searchedPopulatedPool = true;
                prefab = Find();
                return prefab;
            }
        }

        /// <summary>
        /// Scans each pool card's gun for spawned effects that carry an Explosion. Ties keep the
        /// first one found because the comparison is strict, and a match on the first preferred
        /// name returns at once. Example: if only one unlisted card qualifies, it gets rank 2 and
        /// is returned.
        /// </summary>
        private static GameObject Find()
        {
            if (CardChoice.instance == null || CardChoice.instance.cards == null)
                return null;

            GameObject best = null;
            int bestRank = int.MaxValue;

            foreach (CardInfo card in CardChoice.instance.cards)
            {
                if (card == null)
                    continue;

                var gun = card.GetComponent<Gun>();
                if (gun == null || gun.objectsToSpawn == null)
                    continue;

                foreach (var spawn in gun.objectsToSpawn)
                {
                    if (spawn == null || spawn.effect == null || spawn.effect.GetComponent<Explosion>() == null)
                        continue;

                    int rank = preferredSources.Length;
                    for (int i = 0; i < preferredSources.Length; i++)
                    {
                        if (string.Equals(card.cardName, preferredSources[i], System.StringComparison.OrdinalIgnoreCase))
                        {
                            rank = i;
                            break;
                        }
                    }

                    if (rank < bestRank)
                    {
                        bestRank = rank;
                        best = spawn.effect;
                        if (rank == 0)
                            return best;
                    }
                }
            }

            return best;
        }

        internal static void Detonate(Player attacker, Vector2 position, float damage, float range)
        {
            bool isOwner = CardTools.IsMine(attacker);

            GameObject source = Prefab;
            if (source == null)
            {
                // Without an explosion prefab there is nothing to spawn, so the owning client
                // applies the damage directly.
                if (isOwner)
                    AreaDamage(attacker, position, damage, range);
                return;
            }

            // Every client instantiates the effect, so every client sees it.
            GameObject boom = Object.Instantiate(source, position, Quaternion.identity);

            var explosion = boom.GetComponent<Explosion>();
            explosion.auto = true;
            explosion.range = range;

            // Only the owning client deals damage from the explosion.
            explosion.damage = isOwner ? damage : 0f;

            // With scaling turned off, the explosion does not scale the given damage, range,
            // force, stun, slow or silence.
            explosion.scaleDmg = false;
            explosion.scaleRadius = false;
            explosion.scaleForce = false;
            explosion.scaleStun = false;
            explosion.scaleSlow = false;
            explosion.scaleSilence = false;

            // The spawner is set so the explosion is attributed to the attacker.
            var spawned = boom.GetComponent<SpawnedAttack>();
            if (spawned == null)
                spawned = boom.AddComponent<SpawnedAttack>();
            spawned.spawner = attacker;
        }

        /// <summary>
        /// Deals the full damage, with no falloff, to each hostile fighting player whose centre
        /// lies within range, including exactly at the edge.
        /// </summary>
        private static void AreaDamage(Player attacker, Vector2 position, float damage, float range)
        {
            List<Player> players = CardTools.AllPlayers();
            for (int i = 0; i < players.Count; i++)
            {
                Player victim = players[i];
                if (!CardTools.IsHostile(attacker, victim) || !CardTools.IsFighting(victim))
                    continue;

                Vector2 victimPosition = victim.transform.position;
                if (Vector2.Distance(victimPosition, position) > range)
                    continue;

                Vector2 direction = victimPosition - position;
                // A victim exactly at the centre would have a zero direction, and normalizing it
                // would zero the damage vector, so up is used instead.
                if (direction == Vector2.zero)
                    direction = Vector2.up;

                victim.data.healthHandler.CallTakeDamage(direction.normalized * damage, victimPosition, null, attacker, true);
            }
        }

        /// <summary>
        /// The victim's position is read after the delay, so the blast lands where the victim is
        /// then; a destroyed victim or one no longer fighting cancels it.
        /// </summary>
        internal static IEnumerator DetonateAfter(Player attacker, Player victim, float delay, float damage, float range)
        {
            yield return new WaitForSeconds(delay);

            if (victim == null || !CardTools.IsFighting(victim))
                yield break;

            Detonate(attacker, victim.transform.position, damage, range);
        }
    }
}
