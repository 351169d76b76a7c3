/*
 * A VoltaiAppliance subtype that adds no members of its own.
 */
using UnityEngine;

public class VoltaiRangeExtender : VoltaiAppliance {
}
