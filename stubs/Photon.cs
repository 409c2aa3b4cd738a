// Stand-in for Photon (PUN): the network client and the game server, which are not rebuilt.
// Not Photon's code. It holds this one client: `connected` and `isMasterClient` are set by the host
// (the example's `online`, or a test); Instantiate builds a prefab that the host registered, with a
// PhotonView that is mine; an RPC runs the marked method here when its targets include this client and
// prints what it sends to the others (once while it repeats). What the server would deliver from the other client
// (its objects, its RPCs, its players' positions, its leaving) comes in through the Receive calls
// and OtherPlayerLeft, which the host or a test makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class RPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public class PhotonPlayer
{
    public int ID;
    public PhotonPlayer(int id) { ID = id; }
}

public class PhotonMessageInfo { }

public class PhotonStream
{
    readonly Queue<object> values;
    internal PhotonStream(object[] values) { this.values = new Queue<object>(values); }
    public object ReceiveNext() => values.Dequeue();
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public bool isMine;
    public int ownerId;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        bool here = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (!(here && target == PhotonTargets.MasterClient)) PhotonNetwork.Sent(this, methodName, parameters);
        if (here) Invoke(methodName, parameters);
    }

    // The server takes this view's ownership for this client.
    public void RequestOwnership()
    {
        isMine = true;
        ownerId = PhotonNetwork.player.ID;
        PhotonNetwork.Sent(this, "RequestOwnership", new object[0]);
    }

    /// <summary>An RPC from the other client arrives for this view.</summary>
    public void ReceiveRPC(string methodName, params object[] parameters) => Invoke(methodName, parameters);

    /// <summary>The owner's serialized state arrives for this view (a view that is not mine).</summary>
    public void ReceiveSerialize(params object[] values)
    {
        foreach (UnityEngine.MonoBehaviour c in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, new object[] { new PhotonStream(values), new PhotonMessageInfo() });
        }
    }

    void Invoke(string methodName, object[] parameters)
    {
        foreach (UnityEngine.MonoBehaviour c in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetCustomAttribute<RPC>() != null);
            m?.Invoke(c, parameters);
        }
    }
}

public static class PhotonNetwork
{
    public static bool connected, isMasterClient, isMessageQueueRunning = true;
    public static PhotonPlayer player = new PhotonPlayer(1);
    static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();

    // Host side: the prefabs that Instantiate can build, by name.
    public static void RegisterPrefab(string name, Func<GameObject> build) => prefabs[name] = build;

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (!connected) { Debug("Instantiate of " + prefabName + " failed: not connected"); return null; }
        Debug("sends Instantiate " + prefabName + " to the others");
        return Spawn(prefabName, position, rotation, true, player.ID);
    }

    /// <summary>The other client's instance of a prefab arrives: its view is not mine.</summary>
    public static GameObject ReceiveInstantiate(string prefabName, Vector3 position, Quaternion rotation) =>
        Spawn(prefabName, position, rotation, false, 2);

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, bool mine, int owner) =>
        Engine.Spawn(prefabs[prefabName], go =>
        {
            go.transform.position = position;
            go.transform.rotation = rotation;
            PhotonView view = go.GetComponent<PhotonView>() ?? go.AddComponent<PhotonView>();
            view.isMine = mine;
            view.ownerId = owner;
        });

    public static void Disconnect()
    {
        connected = false;
        isMasterClient = false;
        Debug("disconnected");
    }

    public static void RemoveRPCs(PhotonView view) => Debug("removes the buffered RPCs of " + view.name);

    /// <summary>The other player leaves the room: the scene's scripts are told.</summary>
    public static void OtherPlayerLeft() => Engine.Broadcast("OnPhotonPlayerDisconnected", new PhotonPlayer(2));

    static string lastSent;
    static float lastTime;

    // A message that repeats, frame after frame, the one sent before it is printed once.
    internal static void Sent(PhotonView view, string method, object[] parameters)
    {
        string message = "sends " + method + "(" + string.Join(", ", parameters) + ") of " + view.name + " to the others";
        if (message != lastSent || Time.time - lastTime > 2 * Engine.FixedStep || Time.time < lastTime) Debug(message);
        lastSent = message;
        lastTime = Time.time;
    }

    static void Debug(string message) => Engine.Log("[Photon] " + message);
}
