using UnityEngine;

/// <summary>
/// Tyrannosaurus, the "Dino1" species.
/// </summary>
public class rex_cs : dino_cs
{
    public override void Awake()
    {
        base.Awake();
        setTagName("Dino1");
    }

    void Update()
    {
        UpdateFrame();
        resetAttack();
        moveToDestination();
    }
}
