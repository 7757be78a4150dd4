using HarmonyLib;
using Photon.Pun;
using UnityEngine;
using VeryBalancedRoundsMod.Cards;

namespace VeryBalancedRoundsMod.Patches {
    // Daedalus Stormbow: rounds are fired from a point in the sky. The point and the rotation facing from it are
    // produced here, and the spawn that follows in the same frame is moved there.
    [HarmonyPatch(typeof(Gun), "getShootRotation")]
    static class Gun_GetShootRotation_Patch {
        internal static bool Pending { get; private set; }
        internal static Vector3 PendingPosition { get; private set; }

        static void Postfix(Gun __instance, ref Quaternion __result) {
            // Cleared on every call, so a shot without the card never leaves an old sky point
            // behind.
            Pending = false;
            Player player = __instance == null ? null : __instance.player;
            if (player == null || player.data == null) return;
            if (!CardTools.HasCard(player, "Daedalus Stormbow")) return;
            DaedalusStormbowCard.SkySpawn(player, out Vector3 position, out Quaternion facing);
            __result = facing;
            PendingPosition = position;
            // The frame stamp limits the point to spawns in this same frame.
            pendingFrame = Time.frameCount;
            Pending = true;
        }

        internal static bool TakePending(out Vector3 position) {
            position = PendingPosition;
            // Consumed on the first check, so one spawn at most moves per rotation; a point from
            // an earlier frame is dropped.
            bool ours = Pending && pendingFrame == Time.frameCount;
            Pending = false;
            return ours;
        }

        static int pendingFrame;
    }

    // Moves the first network spawn in the frame of a pending Daedalus rotation to its sky point.
    [HarmonyPatch(typeof(PhotonNetwork), nameof(PhotonNetwork.Instantiate), new[] { typeof(string), typeof(Vector3), typeof(Quaternion), typeof(byte), typeof(object[]) })]
    static class PhotonNetwork_Instantiate_Patch {
        static void Prefix(ref Vector3 position) {
            // The first network spawn in that frame takes the point, whatever it spawns.
            if (Gun_GetShootRotation_Patch.TakePending(out Vector3 sky)) position = sky;
        }
    }
}
