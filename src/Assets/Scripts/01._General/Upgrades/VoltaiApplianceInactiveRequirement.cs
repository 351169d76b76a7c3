/*
 * A validity check that only holds a reference to a Voltai.
 */
using UnityEngine;

public class VoltaiApplianceInactiveRequirement : AIStateValidityCheck {
    public Voltai voltai;
}
