using PelbeLia;
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBar : EnemyHealthBar
{
    public RectTransform flashFillRect;
    public LocalizedText bossNameText;
    public bool dead = false;
    public override RectTransform rtf {get{return anchorRect;} }

    public override void Initialize(Entity e)
    {
        base.Initialize(e);

        fill.fillAmount = 0;
        flashFillRect.GetComponent<Image>().fillAmount = 0;
        bossNameText.Init();

        bossNameText.text = target.localizedName;

        dead = false;

        if(target.TryGetComponent<Health>(out Health health))
        {
            health.OnDeath.AddListener(() => dead = true);
        }
    }
    public override void LateUpdate()
    {
        base.LateUpdate();
    }
    public override bool SetRectPosition()
    {
        base.SetRectPosition();

        return true;
    }
}
