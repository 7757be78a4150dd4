using UnityEngine;

namespace VeryBalancedRoundsMod
{
    /// <summary>
    /// Invisible Bullets: everything physical about the bullet stays, but nothing
    /// under it is drawn and no light shines. The sweep runs in Awake and
    /// again for the first few LateUpdates, in case something re-enables a
    /// renderer after spawn.
    /// </summary>
    internal class InvisibleBullet : MonoBehaviour
    {
        private const int SweepFrames = 5;

        private int framesLeft = SweepFrames;

        private void Awake()
        {
            Hide();
        }

        private void LateUpdate()
        {
            // Awake plus five LateUpdates makes six sweeps in all; after that the component does
            // nothing.
            if (framesLeft <= 0) { return; }
            framesLeft--;
            Hide();
        }

        private void Hide()
        {
            // Passing true includes inactive children, so parts activated later are already
            // switched off.
            foreach (var renderer in GetComponentsInChildren<Renderer>(true))
            {
                renderer.enabled = false;
            }
            foreach (var light in GetComponentsInChildren<Light>(true))
            {
                light.enabled = false;
            }
        }
    }
}
