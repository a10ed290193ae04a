// Prefabs shared by the game maps, registered by the names the scripts spawn.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>A placeholder body: a unit cube renderer with a box collider, scaled.</summary>
    public static GameObject Body(string name, Transform parent, Vector3 localPosition, Vector3 size)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local values, so position and size count from the parent; a null
        // parent leaves the body at the root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        go.transform.localScale = size;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>
    /// Registers the "Flag_Generic" prefab by the name the scripts spawn.
    /// </summary>
    static GameObject FlagPrefab()
    {
        return Engine.Prefab("Flag_Generic", flag =>
        {
            flag.tag = "Flag";
            flag.AddComponent<MeshRenderer>();
            BoxCollider footing = flag.AddComponent<BoxCollider>();
            // The footing is half a unit tall and centred at 0.25, so it spans y 0 to 0.5 and sits
            // on the flag's origin.
            footing.center = new Vector3(0, 0.25f, 0);
            footing.size = new Vector3(1, 0.5f, 1);
            flag.AddComponent<PhotonView>();
            flag.AddComponent<RegisterBuild>();
            Flag_Area_Color colors = flag.AddComponent<Flag_Area_Color>();
            // Each of the four colours is its own child and starts inactive.
            colors.redColor = FlagColor("Red", flag);
            colors.blueColor = FlagColor("Blue", flag);
            colors.yellowColor = FlagColor("Yellow", flag);
            colors.purpleColor = FlagColor("Purple", flag);
            flag.AddComponent<FlagRange>();
            flag.AddComponent<Flag_BP>();
            flag.AddComponent<Flag_RB_Toggle>();
            // The pole, two units tall and centred at 1.5, spans y 0.5 to 2.5, just above the
            // footing.
            GameObject pole = Body("Pole", flag.transform, new Vector3(0, 1.5f, 0), new Vector3(0.2f, 2f, 0.2f));
            pole.tag = "Flag";
            pole.AddComponent<Rigidbody>().isKinematic = true;
            pole.AddComponent<HingeJoint>();
            pole.AddComponent<PhotonView>();
            // The pole's FlagScript gets the whole flag as its container.
            pole.AddComponent<FlagScript>().flagContainer = flag;
        });
    }

    /// <summary>
    /// Builds a colour child holding a Flag_Area child with an orthographic Projector.
    /// </summary>
    static GameObject FlagColor(string name, GameObject flag)
    {
        GameObject color = new GameObject(name);
        color.tag = "Flag";   // the flag's tag went down to its children, so EndGameSetup finds the colour's Flag_Area
        color.transform.SetParent(flag.transform, false);
        GameObject area = new GameObject("Flag_Area");
        area.transform.SetParent(color.transform, false);
        area.AddComponent<Projector>().orthographic = true;
        // It is deactivated only after Flag_Area is added, so the child stays active itself and
        // shows when the colour is switched on.
        color.SetActive(false);
        return color;
    }
}
