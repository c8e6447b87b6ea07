// Stand-in for the iTween plug-in, not the plug-in: only the call the game makes.
using UnityEngine;

public class iTween
{
    // El llamador lo pide en cada frame, así que basta con girar de una vez
    public static void LookTo(GameObject target, Vector3 looktarget, float time)
    {
        // The time argument is ignored; iTween eases over it.
        target.transform.LookAt(looktarget);
    }
}
