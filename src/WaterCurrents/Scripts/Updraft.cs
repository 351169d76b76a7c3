using System.Collections.Generic;
using UnityEngine;

public class Updraft : MonoBehaviour
{
    public AnimationCurve forceIncreaseCurve;
    public float maxForce, clothVisualForce, clothRandomVisualForce;
    public float currentForce;
    public float timeInCurrent;
    public List<Collider> colliders;
    public int tick;

    public void OnTriggerStay(Collider other)
    {
        if (other.transform.parent == PlayerController.singleton.transform)
        {
            timeInCurrent += Time.deltaTime;
            currentForce = maxForce * forceIncreaseCurve.Evaluate(timeInCurrent);
            PlayerController.singleton.state.Update(PlayerController.singleton, timeInCurrent, Time.fixedDeltaTime/timeInCurrent);
            PlayerController.singleton.motor.UpdatePosition(currentForce * Vector3.up * Time.fixedDeltaTime, Time.fixedDeltaTime);
            if (PlayerController.singleton.clothGothic)
            {
                int ticker = (int)((timeInCurrent + 0.05f) % 10);

                switch (ticker)
                {
                    case 0:
                        PlayerController.singleton.clothGothic.clothSolver.randomAcceleration =
                            new Vector3(Random.Range(clothRandomVisualForce * -1, clothRandomVisualForce),
                                clothVisualForce,
                                Random.Range(clothRandomVisualForce * -1, clothRandomVisualForce));
                        break;
                    default:
                        PlayerController.singleton.clothGothic.clothSolver.randomAcceleration = Vector3.zero;
                        break;
                }
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        timeInCurrent = 0;
    }
}
