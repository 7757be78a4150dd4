// Stand-in for Photon PUN, the game's networking (Photon.Pun, Photon.Realtime): one client that is every
// client. Views are always mine and RPCs run locally at once; PhotonNetwork.Instantiate copies a prefab
// registered in Prefabs (stand-in only).
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        public Player(int actorNumber)
        {
            NickName = "Player " + actorNumber;
        }

        public string NickName { get; set; }
    }
}

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
    }

    public class PhotonView : MonoBehaviour
    {
        private static int lastViewID;

        public int ViewID { get; set; }
        public bool IsMine => true;
        public Photon.Realtime.Player Owner { get; internal set; }

        private void Awake()
        {
            ViewID = ++lastViewID;
            Owner = Owner ?? new Photon.Realtime.Player(ViewID);
            PhotonNetwork.views[ViewID] = this;
        }

        private void OnDestroy()
        {
            PhotonNetwork.views.Remove(ViewID);
        }

        /// <summary>
        /// Calls the method of that name and argument count, of any access level, on every component of this
        /// object that has one.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            object[] args = parameters ?? new object[0];
            foreach (Component c in GetComponents<Component>())
            {
                MethodInfo method = null;
                for (System.Type t = c.GetType(); t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == methodName && m.GetParameters().Length == args.Length)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                method?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
    }

    public static class PhotonNetwork
    {
        /// <summary>Stand-in only: the prefabs Instantiate copies, by name; the game fills it.</summary>
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

        public static PhotonView GetPhotonView(int viewID) => views.TryGetValue(viewID, out PhotonView view) && view != null ? view : null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!Prefabs.TryGetValue(prefabName, out GameObject prefab) || prefab == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate: no prefab named " + prefabName);
                return null;
            }
            return UnityEngine.Object.Instantiate(prefab, position, rotation);
        }
    }
}
