using UnityEngine;
using UnityEngine.Events;
using FMODUnity;
using System.Collections.Generic;
using System.Collections;
using FMOD.Studio;
using TarodevController;
using DG.Tweening;
using MEC;

public class EnemyView : EntityView
{
    public const string deadString = "_Dead";
    public float dieDelay;

    private Crab crab;
    public Crab EntityAsCrab { get => crab;
      set => crab = value;
    }

    #region unity
    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
    }

    public void SetUmamiEyes() {
        if (!EntityAsCrab) return;

        SelfAsCrab.crabColourManager.eyeballColour = UmamiEyes;
        SelfAsCrab.crabColourManager.pupilColour = new Color(0, 0, 0, 1);
        SelfAsCrab.crabColourManager.SetupColours();
    }
    #endregion

    #region death
    protected BossBanter _bb;
    bool triedAccessingBossBanter = false;
    public override IEnumerator DieRoutine()
    {
        LerpAllLegs();
        StopAllVFX();

        yield return YieldCache.WaitForSeconds(dieDelay);

        if (!bossBanter)
        {
            AudioManager.instance.PlayEvent(CommonFmodEvents.culture, transform.position);
            AudioManager.instance.PlayEvent(deathSound, transform.position);
        }

        if (EntityAsCrab != null && EntityAsCrab.targetShove != null)
            EntityAsCrab.targetShove.StopShove();

        StartCoroutine(DecayRoutine());
        yield return new WaitForSeconds(dieOffDuration);

        if (!CrabManager.CornerIsClearer())
            CrabManager.instance.Clean();

        yield return new WaitForSeconds(dieOnDelay);

        Timing.KillCoroutines(gameObject);

        Controller.SelfAsEnemy.enabled = true;
        EntityAsCrab.transform.position = Player.instance.transform.position;

        Destroy(EntityAsCrab.gameObject, 2);
    }

    public void StopAllVFX()
    {
        if (isVictim)
        {
            GetComponentInChildren<CrabColourManager>().ResetColours();
            GetComponentInChildren<Bubbles>().particles.gameObject.SetActive(false);
            gameObject.transform.DOScale(0, 0.2f).SetEase(Ease.OutBack);
        }
        else
        {
            GetComponentInChildren<Bubbles>().particles.gameObject.SetActive(false);
        }
    }
    #endregion death

    /// <summary>
    /// married with PersonalEmissiveSwitch
    /// DO NOT CHANGE DecayRoutine lightly, yo
    /// </summary>
    public virtual IEnumerator DecayRoutine()
    {
        PersonalEmissiveSwitch pal = GetComponentInChildren<PersonalEmissiveSwitch>();

        if (pal != null) pal.hasModelChanged = true;

        Vector2 newScale = Vector2.one * 0.15f;
        float time = 0;

        if (VictimView) VictimView.movement.AnimationComponent.SetBool("IsDying", true);

        while (time < dieOffDuration)
        {
            animationReceiver.arms.transform.localScale = Vector2.Lerp(Vector3.one, newScale, time / dieOffDuration);
            animationReceiver.psuedoArms.transform.localScale = Vector2.Lerp(Vector3.one, newScale, time / dieOffDuration);

            time += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        if(pal!=null)
            pal.hasModelChanged = false;
    }

    public void LerpAllLegs()
    {
        var void1 = new UnityVoidEvent();
        var void2 = new UnityVoidEvent();
        var void3 = new UnityVoidEvent();

        void1.AddListener(() => animationReceiver.LerpArmLimbs(true));
        void2.AddListener(() => animationReceiver.LerpArmLimbs(false));
        void3.AddListener(() => animationReceiver.LerpEyes());

        Timing.RunCoroutine(animationReceiver.LerpAtRate(0.01f, void1), gameObject);
        Timing.RunCoroutine(animationReceiver.LerpAtRate(0.01f, void2), gameObject);
        Timing.RunCoroutine(animationReceiver.LerpAtRate(0.01f, void3), gameObject);

        Timing.RunCoroutineSingleton(animationReceiver.EaseAntennaToEndOfFrame(), gameObject, SingletonBehavior.Overwrite);
    }

    public void WarpToAggroTarget(float radius)
    {
        EntityAsCrab.transform.position = new Vector2(Player.instance.transform.position.x + UnityEngine.Random.Range(-radius, radius), Player.instance.transform.position.y + UnityEngine.Random.Range(-radius, radius));
        EntityAsCrab.transform.rotation = Quaternion.identity;
    }

    #region player focus
    public void DisableFocus()
    {
        Controller.SelfAsEnemy.enabled = false;
    }

    public void BreakFocus()
    {
        if (BattleManager.instance.CurrentTurnState == BattleManager.TurnState.Player)
            Player.instance.SelfAsEnemy.TrackBreakFocus(transform.position);

        Controller.SelfAsEnemy.TurnOff();
        Player.instance.EndFocus();
    }

    public void TakeDamage(int amt)
    {
        Controller.SelfAsEnemy.health += amt;
        Controller.SelfAsEnemy.health = Mathf.Clamp(Controller.SelfAsEnemy.health, 0, maxHealth.Value);
        Controller.SelfAsEnemy.healthBar.fillAmount = (float)Controller.SelfAsEnemy.health / (float)maxHealth.Value;
    }

    public void StopMusic()
    {
        MusicManager.instance.StopMusic(enemyMusic);
    }

    #endregion

    #region tentacles
    public void TryFootstepLeft(string eventName)
    {
        if (Mathf.Abs(EntityAsCrab.movement.velocity.x) > 0.001f && !animationReceiver.wakeyWakey)
            AudioManager.instance.PlayEvent(eventName);
    }

    public void TryFootstepRight(string eventName)
    {
        if (Mathf.Abs(EntityAsCrab.movement.velocity.x) > 0.001f && !animationReceiver.wakeyWakey)
            AudioManager.instance.PlayEvent(eventName);
    }

    public void TryFootstepForward(string eventName)
    {
        if (Mathf.Abs(EntityAsCrab.movement.velocity.y) > 0.001f && !animationReceiver.wakeyWakey)
            AudioManager.instance.PlayEvent(eventName);
    }

    public void TryFootstepBack(string eventName)
    {
        if (Mathf.Abs(EntityAsCrab.movement.velocity.y) > 0.001f && !animationReceiver.wakeyWakey)
            AudioManager.instance.PlayEvent(eventName);
    }
    #endregion
    #region overrides
    public override void AnimationTrigger(int index)
    {
        animationEvents[index]?.Invoke();
    }
    public BossBanter bossBanter {
        get {
            if(_bb==null && !triedAccessingBossBanter){
                _bb = GetComponentInChildren<BossBanter>();
                if (_bb == null) triedAccessingBossBanter = true;
            }
            return _bb;
        }
    }
    #endregion
}
