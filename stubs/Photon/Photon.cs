// Stand-in for Photon PUN, offline with one client: an RPC runs its [PunRPC] method on this client at once.
using System;
using System.Linq;
using UnityEngine;

public static class PhotonNetwork
{
    /// <summary>
    /// Settable by the host to play another client.
    /// </summary>
    public static bool isMasterClient = true;
    public static bool connected = true;
}

public enum PhotonTargets
{
    All,
    AllViaServer,
    AllBufferedViaServer
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class PhotonStream
{
}

public class PhotonMessageInfo
{
}

public class PhotonView : MonoBehaviour
{
    public bool isMine = true;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (var component in gameObject.components.ToList())
        {
            var method = EngineLoop.FindMethod(component.GetType(), methodName);
            if (method != null && method.IsDefined(typeof(PunRPC), false))
                EngineLoop.Invoke(component, method, parameters);
        }
    }
}

namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
