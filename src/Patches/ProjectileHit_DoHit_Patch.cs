using HarmonyLib;
using Photon.Pun;
using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod.Patches {
    // Everything a shot does to a player on hit, and the bullet claim the damage patches read.
    [HarmonyPatch(typeof(ProjectileHit), "RPCA_DoHit")]
    static class ProjectileHit_DoHit_Patch {
        // Random Crits: a flat 2% per card per hit.
        internal const float CritChancePerCard = 0.02f;

        /// <summary>
        /// ___hasControl is ProjectileHit's private field, injected by Harmony.
        /// </summary>
        static void Prefix(ProjectileHit __instance, Vector2 vel, int viewID, ref bool wasBlocked, bool ___hasControl) {
            // Cleared first, so a claim never outlives the hit it was made for.
            BulletHit.End();

            if (__instance == null) return;
            Player attacker = __instance.ownPlayer;
            if (attacker == null) return;

            // True John Pork: its rounds go through a block.
            if (wasBlocked && CardTools.HasCard(attacker, "True John Pork")) {
                // Cleared before the checks below, so the claim and on-hit effects also run for a
                // blocked True John Pork round.
                wasBlocked = false;
            }

            Player victim = ResolveVictim(viewID);
            // Blocked hits, misses and hits on non-hostile players end here.
            if (wasBlocked || !CardTools.IsHostile(attacker, victim)) return;

            // Only the controlling client claims the hit.
            if (___hasControl) {
                int crits = CardTools.CountCards(attacker, "Random Crits");
                // Three Random Crits cards give a 6% chance per hit; 50 cards reach 100%.
                bool forcedCrit = crits > 0 && Random.value < CritChancePerCard * crits;
                BulletHit.Begin(attacker, victim, vel.magnitude, forcedCrit);
            }

            // The claim above is kept even when these effects are skipped.
            if (!CardTools.IsFighting(victim) || LastBreath.IsActiveOn(victim)) return;

            // The Kirk Special: the hit player explodes a second later.
            if (CardTools.HasCard(attacker, "The Kirk Special") && VeryBalancedPlugin.Instance != null) {
                // A 40 damage bullet gives a 100 damage explosion, 1 s after the hit.
                float explosionDamage = CardTools.BulletDamage(attacker) * KirkSpecialCard.DamageMultiplier;
                VeryBalancedPlugin.Instance.StartCoroutine(Explosions.DetonateAfter(attacker, victim, KirkSpecialCard.Delay, explosionDamage, KirkSpecialCard.Range));
            }

            // Shulker: the hit player is launched upward by its owning client.
            if (CardTools.HasCard(attacker, "Shulker") && CardTools.IsMine(victim)) {
                // Only the victim's own client launches, so the launch happens once.
                PlayerPhysics.Launch(victim, 10f);
            }

            ClaudesChoiceCard.OnHit(attacker, victim);
        }

        static void Finalizer() {
            // Cleared after the hit, even if RPCA_DoHit throws, so no later damage can claim it.
            BulletHit.End();
        }

        // The hit player, from the view id the RPC carries; -1 means no player was hit.
        static Player ResolveVictim(int viewID) {
            if (viewID == -1) return null;
            PhotonView view = PhotonNetwork.GetPhotonView(viewID);
            if (view == null) return null;
            Player victim = view.GetComponent<Player>();
            if (victim == null) victim = view.GetComponentInParent<Player>();
            return victim;
        }
    }
}
