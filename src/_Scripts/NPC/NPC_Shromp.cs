/*
 * NPC subclass that adds no members, so it behaves exactly like NPC.
 */
using UnityEngine;

public class NPC_Shromp : NPC
{
}
