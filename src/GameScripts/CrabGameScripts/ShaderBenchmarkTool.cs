/*
 * Measures the frame rate with each material in turn on testPlane for testTime seconds. It stores
 * a whole-number average per material in datas and draws the running average on screen.
 * TestAllMaterials runs each TestMaterial to completion before the next and resets the shared
 * count and sum between them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using TMPro;
using Unity.Collections;
using UnityEngine;

public class ShaderBenchmarkTool : MonoBehaviour
{

    [Serializable]
    public class ShaderBenchmarkData
    {
        public int avgFPS;
        public string matName;
    }
    
    [SerializeField] public Material[] materialsToTest;
    [SerializeField] public MeshRenderer testPlane;

    public GUIStyle debugStyle;

    [SerializeField] public float testTime = 10;

    public List<ShaderBenchmarkData> datas = new List<ShaderBenchmarkData>();
    
    public float fps;

    public int count;
    public float sum;
    public float averageFps;

    public void Start()
    {
        debugStyle = new GUIStyle();
        debugStyle.fontSize = 35;
        debugStyle.fontStyle = FontStyle.Normal;
        debugStyle.normal.textColor = Color.white;
        
        StartCoroutine(TestAllMaterials());
    }
    
    public IEnumerator TestAllMaterials()
    {
        yield return new WaitForEndOfFrame();
        foreach (var mat in materialsToTest) {
            yield return TestMaterial(mat);
            print($"Count: {count}\n Sum: {sum} \n Average FPS: {averageFps}");
            // count and sum are cleared for the next material; averageFps keeps its last value
            // until the next sample overwrites it.
            count = 0;
            sum = 0;
            datas.Add(new ShaderBenchmarkData(){avgFPS = (int)averageFps,matName = mat.name});
        }
    }
    
    

    public IEnumerator TestMaterial(Material mat)
    {
        var startTime = Time.time;
        testPlane.material = mat;
        // The frame on which the material is swapped is not sampled.
        yield return new WaitForEndOfFrame();
        // The test length is measured in scaled Time.time, while each sample uses unscaled frame
        // time.
        while (Time.time - startTime <= testTime) {
            count++;
            var frameRate = (1 / Time.unscaledDeltaTime);
            sum += frameRate;
            // This is the mean of per-frame FPS, not frames over time: frames of 0.02 s and 0.025
            // s give 50 and 40, which average to 45.
            averageFps = sum / count;
            yield return new WaitForEndOfFrame();
        }
    }

    public void OnGUI()
    {
        GUI.Box(new Rect(10,10,300,40),$"Fps: {averageFps}", debugStyle);
    }
}
