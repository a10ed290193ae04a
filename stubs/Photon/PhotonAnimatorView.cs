// Stand-in for PUN 1.x classic's PhotonAnimatorView: a component the scripts only look up (nothing is sent).
public class PhotonAnimatorView : Photon.MonoBehaviour
{
}
