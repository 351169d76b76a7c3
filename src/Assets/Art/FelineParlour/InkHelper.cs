/*
 * Inspector button that rewrites an .ink file under StreamingAssets, chosen by path, so that on
 * lines starting with a dash "- >" is joined into "->".
 */
using UnityEngine;
using NaughtyAttributes;
using System.IO;
using UnityEngine.SceneManagement;

public class InkHelper : MonoBehaviour
{
    public string path;

    public const string alpha = "abcdefghijklmnopqrstuvwxyz";

    [Button("Add ID tags for Sam's Converter", EButtonEnableMode.Always)]
    public void AddIDTags()
    {
        // path is given without folder or extension; for example, "intro" reads
        // Dialogue/Origineel_Files/intro.ink.
        string inkPath = "Dialogue/Origineel_Files/" + path + ".ink";
        string tempString = System.IO.File.ReadAllText(Path.Combine(Application.streamingAssetsPath, inkPath));
        string[] tempLines = tempString.Split('\n');
        
        foreach( string thing in tempLines )
        {
            if (thing.StartsWith("-"))
            {
                string newThing = thing.Replace("- >", "->");
                // Each matching line is replaced across the whole text, and the file is written
                // again after every dash line.
                tempString = tempString.Replace(thing, newThing);
                Debug.Log( $"{tempString}", this );
                
                System.IO.File.WriteAllText(Path.Combine(Application.streamingAssetsPath, inkPath), tempString);
            }
        }
    }
}
