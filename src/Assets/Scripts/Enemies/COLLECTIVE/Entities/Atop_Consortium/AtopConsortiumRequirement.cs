using UnityEngine;
using TheWaterfleas;
using Dreamteck;
using Dreamteck.Splines;

public class AtopConsortiumRequirement : AIStateValidityCheck {

    public bool requireNotAtopActually;

    public Consortium consortium;


    public override bool MeetsRequirement() {

        if (requireNotAtopActually) {
            return (((consortium.bounceable as Entity).entity as Player).GetComponent<Consortium>().atopActually == false);
        } else {
            if (((consortium.bounceable as Entity).entity as Player).GetComponent<Consortium>().atopActually)
                return true;
            else return false;
        }
    }
}
