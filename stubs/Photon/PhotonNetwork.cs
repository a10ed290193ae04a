// Stand-in for PUN 1.x classic's PhotonNetwork (Photon's client), written for this game's scripts.
public static class PhotonNetwork
{
    static bool offline;

    public static bool offlineMode { get { return offline; } set { offline = value; } }
    public static bool connected { get { return offline; } }
}
