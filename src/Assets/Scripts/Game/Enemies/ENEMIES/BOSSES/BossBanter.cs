/*
 * Plays boss dialogue entries in response to the enemy's events: hitbox successes, AI state
 * entries, grab success (as animation trigger -1), the boss's kill event and the player's death.
 * Each listener picks the matching entries and passes them to TryPlayBanter. There, CanPlay
 * filters them, and PlayBanter weighs interruption against currentBanter before it runs the
 * entry's dialogue index. The static queuedBanters set lets any code request an entry by name, and
 * that entry is tried on the next state entry of any boss that has it.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[RequireComponent(typeof(Enemy))]
public partial class BossBanter : MonoBehaviour
{
    /// <summary>
    /// The inspector shows this message whenever noKillBanter is false, that is, when any entry has
    /// playOnBossKilled set.
    /// </summary>
    [ValidateInput("noKillBanter", "playOnBossKilled is deprecated: enable Boss.overrideDeathBehavior instead!")]
    public List<BossBanterEntry> entries;

    [System.Serializable]
    public class BossBanterEntry
    {
        public string name;
        public string dialogueIndex;
        public BossBanterInterruptBehavior interruptBehavior;

        public enum BossBanterInterruptBehavior
        {
            QUEUE,
            OVERRIDE,
            IGNORE
        }

        /// <summary>
        /// QUEUE and OVERRIDE both count as interrupting here; only IGNORE does not.
        /// </summary>
        public bool willInterrupt => interruptBehavior != BossBanterInterruptBehavior.IGNORE;
        [ShowIf("willInterrupt")] public int interruptPriority;

        public AIState playOnAIStateEntered;
        public bool hasAIStateAttached => playOnAIStateEntered != null;
        [ShowIf("hasAIStateAttached")] public float playAfterTimeInState;

        public AIState requirePreviousState;
        public AIState ignoreIfStatePlayed;

        public Hitbox playOnHitboxSuccess;
        /// <summary>
        /// Matched by TryPlayOnAnimationTrigger; a grab success calls it with -1, so entries set to
        /// -1 fire on grabs.
        /// </summary>
        public int playOnAnimationTrigger;
        public bool playOnBossKilled;
        public bool playOnPlayerKilled;
        public bool ignoreIfGrabSuccess;

        public float requiredFightTime;

        public float cooldownTime;
        public bool canRepeat;

        /// <summary>
        /// Set by PlayBanter; while it is true, CanPlay rejects the entry unless canRepeat is set.
        /// </summary>
        [HideInInspector] public bool played;

        /// <summary>
        /// Runs its checks in order and returns true only if every one passes; for example,
        /// requiredFightTime 10 against 6 seconds of aggro returns false. ignoreIfStatePlayed is
        /// compared by name with the current banter entry's name, and requirePreviousState with the
        /// boss's active state. The last check keeps a non-interrupting entry out unless the boss
        /// is still in the state that triggered the current banter.
        /// </summary>
        public bool CanPlay(Enemy e, BossBanter banterParent, BossBanterEntry currentBanter = null)
        {
            if (!canRepeat && played)
                return false;

            if (requiredFightTime > banterParent.enemy.timeSpentAggro)
                return false;

            if (ignoreIfGrabSuccess && e.grabSuccess)
                return false;
            
            if (currentBanter != null && ignoreIfStatePlayed != null && ignoreIfStatePlayed.name == currentBanter.name)
                return false;
            
            if (requirePreviousState != null)
            {
                if (requirePreviousState.name != e.activeAIState.name)
                {
                    return false;
                }
            }
            
            if (!willInterrupt && currentBanter != null && currentBanter.playOnAIStateEntered != null)
            {
                if (banterParent.enemy.activeAIState.name != currentBanter.playOnAIStateEntered.name)
                    return false;
            }

            return true;
        }
    }

    public Enemy enemy;
    public BossBanterEntry currentBanter;
    /// <summary>
    /// timeSinceLevelLoad of the most recent play.
    /// </summary>
    public float lastPlayedBanter;

    public bool noKillBanter
    {
        get
        {
            foreach (var e in entries)
            {
                if (e.playOnBossKilled)
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Static, so it is shared by every BossBanter instance. A name is removed when the first
    /// matching entry is tried, whether or not that entry actually plays.
    /// </summary>
    public static HashSet<string> queuedBanters = new HashSet<string>();

    public static void TryTriggerBanterNextTime(string name)
    {
        queuedBanters.Add(name);
    }

    public void Awake()
    {
        enemy = GetComponent<Enemy>();
    }

    /// <summary>
    /// Needs Awake to have set enemy and needs GameManager.instance to exist.
    /// </summary>
    public void OnEnable()
    {
        enemy.onHitboxSuccess.AddListener(TestHitbox);
        enemy.onAIStateEntered.AddListener(TestStateEntered);
        enemy.onGrabSuccess.AddListener(() => TryPlayOnAnimationTrigger(-1));
        enemy.onKillEntity.AddListener(TestBossDied);
        GameManager.instance.onPlayerDie.AddListener(TestPlayerDied);
    }

    public void OnDisable()
    {
        enemy.onHitboxSuccess.RemoveListener(TestHitbox);
        enemy.onAIStateEntered.RemoveListener(TestStateEntered);
        enemy.onKillEntity.RemoveListener(TestBossDied);
        GameManager.instance.onPlayerDie.RemoveListener(TestPlayerDied);
    }

    public void TestHitbox(HitEvent e)
    {
        if (e.hitbox == null)
            return;

        foreach (var entry in entries)
        {
            if (entry.playOnHitboxSuccess == e.hitbox)
            {
                TryPlayBanter(entry);
            }
        }
    }

    public void TestStateEntered(AIState state)
    {
        // Queued entries are tried before the entries tied to the entered state.
        foreach (var entry in entries)
            if (queuedBanters.Remove(entry.name))
                TryPlayBanter(entry);
        foreach (var entry in entries)
        {
            if (entry.playOnAIStateEntered == state)
            {
                // A delayed entry runs through a coroutine, and EndBanter's StopAllCoroutines
                // cancels any that are still pending.
                if (entry.playAfterTimeInState > 0f)
                {
                    StartCoroutine(PlayAfterTimeInStateRoutine(entry));
                }
                else
                {
                    TryPlayBanter(entry);
                }
            }
        }
    }

    public void TestBossDied(HitEvent killEvent)
    {
        foreach (var entry in entries)
        {
            if (entry.playOnBossKilled)
            {
                TryPlayBanter(entry);
            }
        }
    }

    public void TestPlayerDied()
    {
        foreach (var entry in entries)
        {
            if (entry.playOnPlayerKilled)
            {
                TryPlayBanter(entry);
            }
        }
    }


    /// <summary>
    /// The index is one-based, resolved by GetBanterEntry.
    /// </summary>
    public void TryPlayBanter(int index)
    {
        BossBanterEntry entry = GetBanterEntry(index);
        TryPlayBanter(entry);
    }

    public void TryPlayBanter(BossBanterEntry entry)
    {
        if (!entry.CanPlay(enemy, this, currentBanter))
            return;

        PlayBanter(entry);
    }

    /// <summary>
    /// With 3 entries, index 3 returns entries[2], while index 4 or 0 returns null.
    /// </summary>
    public BossBanterEntry GetBanterEntry(int index)
    {
        if (index <= entries.Count && index > 0)
        {
            return entries[index - 1];
        }

        return null;
    }

    /// <summary>
    /// Non-interrupting entries, or any entry when nothing is playing, pass straight through. An
    /// interrupting entry needs a priority at least equal to the current one, or the same
    /// playOnAIStateEntered as the current one, which also holds when both are null.
    /// </summary>
    public void PlayBanter(BossBanterEntry entry)
    {
        if (entry != null)
        {
            bool willInterrupt = entry.willInterrupt && currentBanter != null;
            bool prevInterruptedSameType = currentBanter != null ? entry.playOnAIStateEntered == currentBanter.playOnAIStateEntered : false;

            if (!willInterrupt || CompareInterruptPriority(entry, currentBanter) || prevInterruptedSameType)
            {
                entry.played = true;
                // If there is no DialogueManager, the entry is still marked played and made
                // current.
                DialogueManager.instance?.RunDialogueIndex(entry.dialogueIndex);
                currentBanter = entry;
                lastPlayedBanter = Time.timeSinceLevelLoad;
            }
        }
    }

    /// <summary>
    /// Clears the current banter so the next one faces no interrupt check, and cancels pending
    /// delayed plays.
    /// </summary>
    public void EndBanter()
    {
        StopAllCoroutines();
        currentBanter = null;
    }

    public bool CompareInterruptPriority(BossBanterEntry newEntry, BossBanterEntry currentEntry)
    {
        // Ties go to the new entry: priorities 2 and 2 return true, while 1 against 2 returns
        // false.
        return newEntry.interruptPriority >= currentEntry.interruptPriority;
    }

    public void TryPlayOnAnimationTrigger(int index)
    {
        foreach (var entry in entries)
        {
            if (entry.playOnAnimationTrigger == index)
            {
                TryPlayBanter(entry);
            }
        }
    }

    public IEnumerator PlayAfterTimeInStateRoutine(BossBanterEntry entry)
    {
        // Waits in real time, so Time.timeScale does not affect it; CanPlay is checked after the
        // wait, not when the state was entered.
        yield return new WaitForSecondsRealtime(entry.playAfterTimeInState);
        TryPlayBanter(entry);
    }
}
