/*
 * Runs a countdown, then adds time every frame until FinishRace sets raceFinished. The finish
 * trigger records a RaceTime for each snail that crosses it. It ends the race once the entries
 * reach one fewer than the RaceSnail count taken at Start.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class RaceTimer : MonoBehaviour
{
    public Animator anim;
    public Animator finishLine;
    public TextMeshProUGUI countdownText;
    public TextMeshProUGUI timerText;

    public bool raceFinished;

    public List<RaceTime> raceTimes = new List<RaceTime>();
    public RaceSnail[] contestants;
    public float time;

    public void Start()
    {
        // Only snails present when Start runs are counted toward the finish threshold.
        contestants = FindObjectsOfType<RaceSnail>();
        StartCoroutine(InitRoutine());
    }

    public void StartRace()
    {
        anim.SetTrigger("Go");
    }

    public IEnumerator InitRoutine()
    {
        yield return new WaitForSeconds(3f);
        countdownText.text = "Countdown: 3";
        yield return new WaitForSeconds(1f);
        countdownText.text = "Countdown: 2";
        yield return new WaitForSeconds(1f);
        countdownText.text = "Countdown: 1";
        yield return new WaitForSeconds(1f);
        anim.SetTrigger("Go");
        countdownText.text = "GO!";
        OnOffManager.I.CheatsOn();
        yield return new WaitForSeconds(1f);
        timerText.gameObject.SetActive(true);
        while (raceFinished == false)
        {
            time += Time.deltaTime;
            timerText.text = GetTimeString(time);
            // Yielding true waits one frame like null, so time gathers each frame's deltaTime
            // until raceFinished ends the loop.
            yield return true;
        }
    }

    public string GetTimeString(float time)
    {
        // Under a minute, seconds show with two decimals: 42.356 gives "42.36". From a minute on,
        // only whole seconds show: 125.7 gives minutes 2 and seconds 5, which is "2:05".
        if (time < 60) return time.ToString("F2");
        
        var minutes = Mathf.FloorToInt(time / 60);
        var seconds = Mathf.FloorToInt(time % 60);
        
        return minutes  + ":" + seconds.ToString("00");
    }


    public void FinishRace()
    {
        raceFinished = true;
        timerText.text = "FINISH!";
        timerText.color = Color.green;
        finishLine.SetTrigger("Finish");
        
        
    }

    public void OnTriggerEnter(Collider other)
    {
        RaceSnail raceSnail = other.GetComponentInParent<RaceSnail>();
        if (raceSnail != null)
        {
            Debug.Log(contestants.Length + " " + raceTimes.Count);
            // With 4 contestants the race finishes once 3 times are recorded. A crossing at or
            // past that count only calls FinishRace again and records nothing.
            if (raceTimes.Count >= contestants.Length - 1)
            {
                FinishRace();
            }
            else
            {
                // Snails without RandomCycleOffset are logged as "Player". The others are logged
                // under their collider object's name, marked bonus and deactivated.
                if (raceSnail.GetComponent<RandomCycleOffset>() == null)
                {
                    raceTimes.Add(new RaceTime("Player", time));
                }
                else
                {
                    RaceTime rt = new RaceTime(other.name, time);
                    rt.bonus = true;
                    raceTimes.Add(rt);
                    raceSnail.gameObject.SetActive(false);
                }
                // Re-checked after adding, so the entry that reaches the threshold ends the race
                // at once.
                if (raceTimes.Count >= contestants.Length - 1)
                {
                    FinishRace();
                }
            }
        }
    }
}
