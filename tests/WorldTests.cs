using UnityEngine;
using Xunit;

namespace Tests
{
    public class WorldTests : LoopTest
    {
        // J31: a race snail on the ground gets its starting push along its forward and rolls on.
        [Fact]
        public void RaceSnail_rolls_forward_once_it_finds_the_ground()
        {
            new GameObject("Track").AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
            var go = new GameObject("Snail");
            go.transform.position = new Vector3(0f, 1.5f, 0f);
            go.AddComponent<SphereCollider>();
            var snail = go.AddComponent<RaceSnail>();
            snail.rb = go.AddComponent<Rigidbody>();
            snail.startingForce = 1f;

            Engine.Run(30);

            Assert.Equal(0f, snail.startingForce);
            Assert.True(go.transform.position.z > 0.5f, $"z = {go.transform.position.z}");
        }
    }
}
