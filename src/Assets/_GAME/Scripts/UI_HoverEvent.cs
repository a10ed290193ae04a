using UnityEngine;

public class UI_HoverEvent : MonoBehaviour
{
	// Declare our delegate
	public delegate void HoverEvent (bool isHovering);

	//Broadcast this event to the handler
	public static event HoverEvent Hovering;

	//Let the handler know we are being clicked
	public void StartHover ()
	{
		
		// Raising an event with no subscribers would throw; the event is static, so all instances
		// share subscribers.
		if (Hovering != null) {
            
            Hovering (true);

		}
	}

	public void EndHover ()
	{
        
        if (Hovering != null)
        {

            Hovering(false);

        }
    }
}
