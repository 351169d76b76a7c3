using UnityEngine;

//Marks the shell lab scene: shells there can always be saved
public class ShellLab : MonoBehaviour { }

//Marks the idle scene, where shells are not saved
public class NIdle : MonoBehaviour { }

//The shell lab's keeper, told of each new shell brought in
public class ShellLabKeeper : MonoBehaviour
{
    public int newShells;

    public void AlertNewShell()
    {
        newShells++;
    }
}
