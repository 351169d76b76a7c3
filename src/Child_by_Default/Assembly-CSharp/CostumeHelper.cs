/*
 * Each slot pairs a name with a transform whose children are the interchangeable pieces. Set
 * records the choice in worn and then, in every slot of that name, turns on only the child named
 * like the piece and turns all its siblings off. The named setters just pass a fixed slot string
 * to Set. The two garb toggles switch whole objects outside the slot system.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Shows, in each costume slot, the piece named by the key given (the slot's children are the pieces)
public class CostumeHelper : MonoBehaviour
{
    [Serializable]
    public struct Slot
    {
        public string name;
        public Transform pieces;
    }

    public List<Slot> slots = new List<Slot>();
    public GameObject huntersGarb, bladeTamerGarb;
    /// <summary>
    /// Holds the last piece asked for per slot name. It is written before the slot search, so it
    /// also keeps names that match no slot.
    /// </summary>
    public readonly Dictionary<string, string> worn = new Dictionary<string, string>();

    public void Set(string slot, string piece)
    {
        worn[slot] = piece;
        // Slots are matched by exact, case-sensitive name, and every slot with that name is
        // updated. A piece name that no child has hides every piece of the slot.
        foreach (Slot s in slots)
            if (s.name == slot)
                foreach (Transform child in s.pieces) child.gameObject.SetActive(child.name == piece);
    }

    /// <summary>
    /// Each setter's string must equal a Slot.name in the inspector list, or the call only changes
    /// worn.
    /// </summary>
    public void SetHat(string piece)
    {
        Set("Hat", piece);
    }

    public void SetMouthpiece(string piece)
    {
        Set("Mouthpiece", piece);
    }

    public void SetCowl(string piece)
    {
        Set("Cowl", piece);
    }

    public void SetUpperface(string piece)
    {
        Set("Upperface", piece);
    }

    public void SetLowerface(string piece)
    {
        Set("Lowerface", piece);
    }

    public void SetHornR(string piece)
    {
        Set("HornR", piece);
    }

    public void SetHornL(string piece)
    {
        Set("HornL", piece);
    }

    public void SetMain(string piece)
    {
        Set("Main", piece);
    }

    public void SetAccessory(string piece)
    {
        Set("Accessory", piece);
    }

    public void SetWeaponBack(string piece)
    {
        Set("WeaponBack", piece);
    }

    public void SetShield(string piece)
    {
        Set("Shield", piece);
    }

    public void SetWeaponHand(string piece)
    {
        Set("WeaponHand", piece);
    }

    public void SetHands(string piece)
    {
        Set("Hands", piece);
    }

    public void SetFeet(string piece)
    {
        Set("Feet", piece);
    }

    public void SetLeftArm(string piece)
    {
        Set("LeftArm", piece);
    }

    public void SetRightArm(string piece)
    {
        Set("RightArm", piece);
    }

    public void SetHooves(string piece)
    {
        Set("Hooves", piece);
    }

    public void SetTail(string piece)
    {
        Set("Tail", piece);
    }

    public void SetLeftWing(string piece)
    {
        Set("LeftWing", piece);
    }

    public void SetRightWing(string piece)
    {
        Set("RightWing", piece);
    }

    public void SetBody(string piece)
    {
        Set("Body", piece);
    }

    public void SetPelvis(string piece)
    {
        Set("Pelvis", piece);
    }

    public void SetHuntersGarb(bool on)
    {
        huntersGarb.SetActive(on);
    }

    public void SetBladeTamerGarb(bool on)
    {
        bladeTamerGarb.SetActive(on);
    }
}
