using HarmonyLib;
using System.Collections.Generic;
using System.Reflection;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod.Patches {
    // Atomic Bomb: each burst fires as many projectiles as the magazine holds.
    [HarmonyPatch]
    static class Gun_FireBurst_Patch {
        /// <summary>
        /// Cached accessor for the private gunAmmo field, so no reflection lookup is repeated per
        /// burst.
        /// </summary>
        static readonly AccessTools.FieldRef<Gun, GunAmmo> gunAmmoRef
            = AccessTools.FieldRefAccess<Gun, GunAmmo>("gunAmmo");

        // A stack, not a single value: bursts can nest, and a nested prefix must not overwrite
        // the count an outer one saved.
        static readonly Stack<KeyValuePair<Gun, int>> restore = new Stack<KeyValuePair<Gun, int>>();
        /// <summary>
        /// Resolved once from the first state machine seen; every FireBurst enumerator is the same
        /// generated type.
        /// </summary>
        static FieldInfo gunField;

        // FireBurst lives on the compiler-generated state machine, so its MoveNext is patched.
        static MethodBase TargetMethod() =>
            AccessTools.EnumeratorMoveNext(AccessTools.Method(typeof(Gun), "FireBurst"));

        // On an enumerator `__instance` is the state machine; the enclosing Gun is read from `<>4__this`.
        static void Prefix(object __instance) {
            // Every call pushes exactly one frame, even on an early return, so each finalizer pops
            // the frame of its own call.
            restore.Push(new KeyValuePair<Gun, int>(null, 0));
            if (__instance == null) return;

            if (gunField == null) gunField = AccessTools.Field(__instance.GetType(), "<>4__this");
            Gun gun = gunField == null ? null : gunField.GetValue(__instance) as Gun;
            if (gun == null || gun.player == null) return;

            if (!CardTools.HasCard(gun.player, "Atomic Bomb")) return;
            GunAmmo ammo = gunAmmoRef(gun);
            if (ammo == null || ammo.maxAmmo <= 0) return;

            restore.Pop();
            restore.Push(new KeyValuePair<Gun, int>(gun, gun.numberOfProjectiles));
            // With maxAmmo 6, each shot of the burst spawns 6 projectiles; the old count comes
            // back in the finalizer.
            gun.numberOfProjectiles = ammo.maxAmmo;
        }

        // A finalizer, so the saved count is restored even when the body throws.
        static void Finalizer() {
            if (restore.Count == 0) return;
            KeyValuePair<Gun, int> frame = restore.Pop();
            if (frame.Key != null) frame.Key.numberOfProjectiles = frame.Value;
        }
    }
}
