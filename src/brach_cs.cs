using UnityEngine;

/// <summary>
/// Brachiosaurus, with a wider reach, the "Dino3" species.
/// </summary>
public class brach_cs : dino_cs
{
    public override void Awake()
    {
        base.Awake();
        setTagName("Dino3");
    }

    void Update()
    {
        UpdateFrame();
        resetAttack();
        moveToDestination();
    }
}
