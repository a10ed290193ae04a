// Stand-in for Photon's old Lite namespace (ExitGames.Client.Photon.Lite), which a script still imports.
namespace ExitGames.Client.Photon.Lite
{
    public static class LiteOpCode
    {
        public const byte Join = 255;
    }
}
