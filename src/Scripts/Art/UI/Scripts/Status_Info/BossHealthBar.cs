/*
 * Boss variant of the enemy health bar. It starts empty, shows the target's name, and sets a dead
 * flag from the enemy's death event; its position call always reports success.
 */
using PelbeLia;
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBar : EnemyHealthBar
{
    public RectTransform flashFillRect;
    public LocalizedText bossNameText;
    public bool dead = false;
    public RectTransform rtf {get{return rect;} }

    public override void Initialize(Entity e)
    {
        base.Initialize(e);

        fill.fillAmount = 0;
        flashFillRect.GetComponent<Image>().fillAmount = 0;
        bossNameText.Init();

        bossNameText.text = target.name;

        dead = false;

        // Only targets with an Enemy component can set dead; for any other target it stays false.
        if(target.TryGetComponent<Enemy>(out Enemy health))
        {
            health.DeathEvent.AddListener(_ => dead = true);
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
