/*
 * Checks an AI state's condition against whether the player is atop the consortium, or, with
 * requireNotAtopActually set, whether they are not.
 */
using UnityEngine;
using TheWaterfleas;
using Dreamteck;
using Dreamteck.Splines;

public class AtopConsortiumRequirement : AIStateValidityCheck {

    public bool requireNotAtopActually;

    public Consortium consortium;


    public override bool MeetsRequirement() {

        if (requireNotAtopActually) {
            return consortium.playerAtop == false;
        } else {
            if (consortium.playerAtop)
                return true;
            else return false;
        }
    }
}
