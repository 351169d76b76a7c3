/*
 * Creates a 512×512 RGB24 texture without mipmaps. From an inspector button, it encodes that
 * texture as PNG and writes it to outputName.
 */
using UnityEngine;
using NaughtyAttributes;
using System.IO;

public class DistanceCardGenerator : MonoBehaviour
{
    public Camera cam;
    public GameObject target;
    public string outputName;

    public void Awake()
    {
    }

    public Texture2D Screenshot()
    {
        Texture2D result = new Texture2D(512, 512, TextureFormat.RGB24, false);

        return result;
    }

    [Button("Capture Card Texture")]
    public Texture2D SaveScreenshotToFile()
    {
        Texture2D result = Screenshot();
        // Encode texture into PNG

        var bytes = result.EncodeToPNG();

        // A relative name resolves against the process's working directory, and an existing file
        // is overwritten.
        string path = outputName;

        File.WriteAllBytes(path, bytes);

        return result;
    }
}
