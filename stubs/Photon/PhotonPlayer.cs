// Stand-in for PUN 1.x classic's PhotonPlayer: a player (actor) in a room, the local one or another.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal int actorID;
    internal Room room;
    public readonly bool isLocal;
    public string name;
    public Hashtable customProperties { get; internal set; }

    public PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        this.actorID = actorID;
        this.name = name;
        customProperties = new Hashtable();
    }

    public int ID { get { return actorID; } }

    public bool isMasterClient { get { return room != null && room.masterClientId == actorID; } }

    // Merges the properties (a null value removes one) and sends OnPhotonPlayerPropertiesChanged.
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        if (propertiesToSet == null) return;
        // Keys of any type are stored and passed on here; PUN keeps only the string keys of the
        // table it is given.
        foreach (var pair in propertiesToSet)
        {
            if (pair.Value == null) customProperties.Remove(pair.Key);
            else customProperties[pair.Key] = pair.Value;
        }
        PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", (object)new object[] { this, propertiesToSet });
    }

    // The local player or a player of the local player's room with that ID.
    internal static PhotonPlayer Find(int ID)
    {
        if (PhotonNetwork.player.ID == ID) return PhotonNetwork.player;
        Room r = PhotonNetwork.room;
        return r == null ? null : r.players.Find(p => p.actorID == ID);
    }

    public override string ToString()
    {
        return string.IsNullOrEmpty(name) ? "#" + actorID.ToString("00") : "'" + name + "'";
    }
}
