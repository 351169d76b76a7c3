using NaughtyAttributes;
using UnityEngine;
using Dreamteck.Splines;
using Dreamteck.Splines.Primitives;
/// <summary>
/// Start and Update are empty, so this component has no runtime effect.
/// </summary>
public class EnemyPatro : MonoBehaviour
{

    // Start is called before the first frame update
    public void Start()
    {
      
    }

    // Update is called once per frame
    public void Update()
    {
        
    }
}
