// Stand-in for PUN 1.x classic's PhotonView: the view ID, its owner, isMine, RPCs and the components it observes.
using System.Collections.Generic;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    [SerializeField] int viewIdField;
    public int ownerId;
    // The first view ID of the object PhotonNetwork.Instantiate made (0 for scene views).
    public int instantiationId;
    /// <summary>The components whose OnPhotonSerializeView is called (set by the host's prefab builders).</summary>
    public List<Component> ObservedComponents = new List<Component>();
    bool didAwake;

    /// <summary>Scene views (set by the host) stay below 1000 and have owner 0; instantiated ones are owner * 1000 + n.</summary>
    public int viewID
    {
        get { return viewIdField; }
        set
        {
            if (didAwake) PhotonNetwork.UnregisterPhotonView(this);
            ownerId = value / PhotonNetwork.MAX_VIEW_IDS;
            viewIdField = value;
            if (didAwake) PhotonNetwork.RegisterPhotonView(this);
        }
    }

    public PhotonPlayer owner { get { return PhotonPlayer.Find(ownerId); } }

    public bool isSceneView { get { return viewIdField / PhotonNetwork.MAX_VIEW_IDS == 0; } }

    // Owned by the local player; a scene view, or one whose owner left, is the master client's.
    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (!isOwnerActive && PhotonNetwork.isMasterClient); }
    }

    internal bool isOwnerActive
    {
        get { return ownerId != 0 && PhotonPlayer.Find(ownerId) != null; }
    }

    void Awake()
    {
        // This registers the view even while its view ID is still 0, whereas PUN's Awake registers
        // only a view with a nonzero ID.
        didAwake = true;
        PhotonNetwork.RegisterPhotonView(this);
    }

    void OnDestroy()
    {
        PhotonNetwork.UnregisterPhotonView(this);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }

    public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }
    public static PhotonView Find(int viewID) { return PhotonNetwork.GetPhotonView(viewID); }

    public override string ToString()
    {
        return string.Format("View ({0}) on {1}{2}", viewIdField, gameObject != null ? gameObject.name : "GO==null", isSceneView ? " (scene)" : "");
    }
}
