using UnityEngine;

/// <summary>
/// Pteranodon, the flyer, the "Dino2" species.
/// </summary>
public class ptera_cs : dino_cs
{
    public override void Awake()
    {
        base.Awake();
        setTagName("Dino2");
        setFlying(true);
    }

    void Update()
    {
        UpdateFrame();
        resetAttack();
        moveToDestination();
    }
}
