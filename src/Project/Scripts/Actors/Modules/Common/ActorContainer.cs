/*
 * Holds one ActorController reference, assigned from outside this class.
 */
using UnityEngine;

public class ActorContainer : MonoBehaviour
{
    public ActorController ActorController;
}
