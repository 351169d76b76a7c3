using UnityEngine;

public class GameOverScreen : MonoBehaviour
{
    public void Update()
    {

    }

}
