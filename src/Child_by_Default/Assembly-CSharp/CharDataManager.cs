using System;
using System.Collections.Generic;
using UnityEngine;

// The look of each character file: the costume pieces are named after the file, the inventory holds what it carries
[Serializable]
public class CharData
{
    public string filename;
    public int[] inventory = new int[3];
}

public class CharDataManager : MonoBehaviour
{
    public static CharDataManager instance;
    public string activeFilename;
    public List<CharData> charDatas = new List<CharData>();

    public void Awake()
    {
        instance = this;
    }

    public CharData CharData()
    {
        return charDatas.Find(d => d.filename == activeFilename);
    }
}
