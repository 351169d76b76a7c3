/*
 * A persistent singleton that shows a loading overlay while it runs a queue of coroutine
 * processes, then fires its load and end events. Load turns away calls made while loading and
 * starts LoadingRoutine. That routine builds the list, shows the overlay, steps each process
 * through LoadProcess, optionally saves, waits, invokes LOAD_EVENT, waits until LoadScene reports
 * no scenes loading, runs the callback, hides the overlay and invokes endEvent. Both static events
 * are discarded after firing, so listeners must subscribe again for each load.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using FMOD.Studio;
using UnityEngine.SceneManagement;
using FMODUnity;
using NaughtyAttributes;
using DG.Tweening;
using TMPro;

public partial class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen instance;
    /// <summary>
    /// Non-empty, together with LoadScene.playerIsOnTrain, adds the player's train restore as an
    /// extra process.
    /// </summary>
    public string trainStationTag = "";
    public AreaMap areaMap;
    public Animator anim;

    public float loadStartYieldTime = 0.0f;
    public float loadEndYieldTime = 0.1f;

    [ReadOnly]
    public bool processRunning;

    public bool _loading;
    public static float lastFinishedLoading;
    public static bool playerRespawningFromCliff;

    public Canvas canvas;

    public bool debugLoad;

    [HideInInspector]
    public bool blockingAudio;

    /// <summary>
    /// Created lazily by LOAD_EVENT and endEvent and nulled after invoking; LoadingRoutine also
    /// replaces _L at its start, dropping listeners added before that point.
    /// </summary>
    public static UnityEvent _L, _endEvent;
    public bool subscribed;

    public LocalizedText loadingText;

    public string loadingString;

    public bool loading
    {
        get => _loading;
        set
        {
            _loading = value;
        }
    }

    /// <summary>
    /// Measured on scaled Time.time.
    /// </summary>
    public static float timeSinceLoaded
    {
        get { return Time.time - lastFinishedLoading; }
    }

    public static UnityEvent LOAD_EVENT
    {
        get
        {
            if (_L == null) _L = new UnityEvent();
            return _L;
        }
    }

    public static UnityEvent endEvent
    {
        get
        {
            if (_endEvent == null) _endEvent = new UnityEvent();
            return _endEvent;
        }
    }

    public IEnumerator currentProcess;

    /// <summary>
    /// The first instance persists across scene loads, and later duplicates destroy themselves;
    /// currentProcess is cleared either way.
    /// </summary>
    public void Awake()
    {
        currentProcess = null;

        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;

            blockingAudio = false;

            processRunning = false;
        }
        else Destroy(gameObject);
    }

    public AnimationCurve textOpacityCurve;

    public IEnumerator UpdateLoadingText()
    {
        int i = 0;
        while(loading)
        {
            // i alternates between 0 and 1, so passes start at phase 0 or 0.15; the fractional
            // part goes into the curve, tracing it twice per pass.
            float percentage = i * 0.15f;
            for (; percentage < 2f; percentage += Time.deltaTime)
            {
                loadingText.alpha = textOpacityCurve.Evaluate(percentage - (int)percentage);
                yield return null;
            }
           
            i++;
            i %= 2;
           
        }
    }

    /// <summary>
    /// loading turns true only after the routine's first yield, and only when there is at least one
    /// process; timeScale 1 keeps the routine's scaled waits moving.
    /// </summary>
    public void Load(bool save, Action runAfter, IEnumerator[] processes, float delay)
    {

        if(loading == false)
        {
            blockingAudio = true;

            Time.timeScale = 1;

            if (currentProcess != null) StopCoroutine(currentProcess);

            if (instance != null)
            {
                if (instance.gameObject == null)
                    Awake();

                StartCoroutine(LoadingRoutine(processes, save, runAfter, delay));
            }
            else
            {
                Awake();
                StartCoroutine(LoadingRoutine(processes, save, runAfter, delay));
            }
        }
        else Debug.LogWarning("Will not process a load in the middle of a loading process.");
    }

    /// <summary>
    /// Screen-space overlay draws the overlay without a camera.
    /// </summary>
    public void StartLoading()
    {
        StopCoroutine(UpdateLoadingText());
        StartCoroutine(UpdateLoadingText());

        canvas.worldCamera = null;
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        anim.gameObject.SetActive(true);
        anim.Play("Show");
    }

    public void FinishLoading()
    {
        anim.Play("Hide");
        blockingAudio = false;
    }

    public static void DisplayScreen()
    {
        instance.StartLoading();
    }

    public static void RemoveScreen()
    {
        instance.FinishLoading();
    }
    
    /// <summary>
    /// With no processes the overlay is never shown, yet FinishLoading still plays Hide at the end.
    /// </summary>
    public virtual IEnumerator LoadingRoutine(IEnumerator[] processes, bool save, Action runAfter, float delay)
    {

        List<IEnumerator> processList = new List<IEnumerator>();

        _L = new UnityEvent();

        //=========================================================================
        //APPLY PROCESSES TAKEN AS PARAMETERS TO PROCESS LIST
        //=========================================================================
        foreach (IEnumerator process in processes)
        {
            processList.Add(process);
        }

        if (LoadScene.playerIsOnTrain && trainStationTag != "")
        {
            processList.Add(Player.instance.transform.GetChild(0).GetChild(0).GetComponent<TriggerSaveData>().RestorePlayerFromTrain());
        }

        if (processList.Count > 0)
        {
            loadingString = "...";

            yield return null;

            loading = true;

            StartLoading();

            // Gives the Show animation one second before the first process.
            yield return new WaitForSeconds(1f);

            for (int i = 0; i < processList.Count; i++)
            {
                if (i - 1 >= 0)
                {
                    if (currentProcess != null)
                    {
                        StopCoroutine(currentProcess);
                    }
                }

                currentProcess = LoadProcess(processList[i]);

                // A null entry ends the queue: for [A, B, null, C], A is awaited, B is started
                // without waiting and C never runs.
                if (i != processList.Count - 1 && processList[i + 1] == null)
                {
                    StartCoroutine(currentProcess);
                    break;
                }
                else
                {

                    yield return StartCoroutine(currentProcess);

                }
            }

            loading = false;

        }

        // The save runs alongside the delay below.
        if (save)
            StartCoroutine(WaitAndSave());

        yield return new WaitForSeconds(delay);

        LOAD_EVENT.Invoke();
        _L = null;

        yield return new WaitUntil(() => LoadScene.numOfScenesCurrentlyLoading == 0);
        // The callback and Hide wait until every scene LoadScene tracks has finished loading.
        LoadScene.Finished(2);

        if (runAfter != null)
        {
            runAfter();
        }

        FinishLoading();

        endEvent.Invoke();
        _endEvent = null; 


    }

    /// <summary>
    /// Saves one second later, independently of LoadingRoutine's progress.
    /// </summary>
    public IEnumerator WaitAndSave()
    {
        yield return new WaitForSeconds(1f);

        SaveDataMgr.SaveGameData();
    }

    //=====================================================================================
    //LOAD PROCESS
    //=====================================================================================
    public IEnumerator LoadProcess(IEnumerator process)
    {
        // Skips a frame before stepping the process.
        yield return null;

        // Steps the enumerator by hand and forwards each yielded value, so nested waits such as
        // WaitForSeconds are honoured by this coroutine.
        while (process.MoveNext())
        {
            yield return process.Current;
        }
    }


    /// <summary>
    /// Reads the singleton, not this component.
    /// </summary>
    public bool IsLoading()
    {
        if (instance != null)
            return instance.loading;
        else return false;
    }
}
