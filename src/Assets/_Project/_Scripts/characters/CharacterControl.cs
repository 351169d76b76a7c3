using UnityEngine;

// Who moves a character: its own movement, or its AI's animation (root motion)
public enum controlToken { VirtualMovement, AIAnim }

// A character's body as its movers see it: velocity and gravity of its rigidbody, the mover holding control, its depth under water.
public class CharacterControl
{
    readonly Character character;
    controlToken token;

    public CharacterControl(Character character) { this.character = character; }

    public Vector3 velocity
    {
        get
        {
            return character.rb.velocity;
        }
        set
        {
            character.rb.velocity = value;
        }
    }

    public bool useGravity
    {
        get
        {
            return character.rb.useGravity;
        }
        set
        {
            character.rb.useGravity = value;
        }
    }

    public controlToken hasControlToken
    {
        get
        {
            return token;
        }
        set
        {
            token = value;
            if (character.view != null && character.view.anim != null)
                character.view.anim.applyRootMotion = value == controlToken.AIAnim;
        }
    }

    // How far below the water's surface the character stands (0 out of water)
    public float waterDepth
    {
        get
        {
            Vector3 p = character.transform.position;
            if (Physics.Raycast(p + Vector3.up * 50f, Vector3.down, out RaycastHit hit, 50f, LayerMask.GetMask("Water"), QueryTriggerInteraction.Collide))
                return Mathf.Max(0f, hit.point.y - p.y);
            return 0f;
        }
    }
}
