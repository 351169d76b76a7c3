/*
 * Defines a polynomial degree enum and a camera shake contract. A shake is set up with the camera
 * pose, then updated with a time step until IsFinished. A third interface sets or finishes a
 * shake's amplitude.
 */
using UnityEngine;

namespace CameraShake
{
    public enum Degree
    {
        Linear,
        Quadratic,
        Cubic,
        Quadric
    }

    public interface ICameraShake
    {
        Displacement CurrentDisplacement { get; }
        bool IsFinished { get; }
        void Initialize(Vector3 cameraPosition, Quaternion cameraRotation);
        void Update(float deltaTime, Vector3 cameraPosition, Quaternion cameraRotation);
    }

    public interface IAmplitudeController
    {
        void SetTargetAmplitude(float value);
        void Finish();
        void FinishImmediately();
    }
}
