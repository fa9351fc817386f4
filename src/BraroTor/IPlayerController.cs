using UnityEngine;

namespace BraroTor
{
    /*
     * IPlayerController
     * 
     * The input of a player, local or over the network, that its playerobject is driven by.
     * 
     */
    public interface IPlayerController
    {
        float GetAxis(AxisCode code);

        Vector2 GetMousePosition();
    }
}
