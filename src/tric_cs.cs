using UnityEngine;

/// <summary>
/// Triceratops, the "Dino4" species.
/// </summary>
public class tric_cs : dino_cs
{
    public override void Awake()
    {
        base.Awake();
        setTagName("Dino4");
    }

    void Update()
    {
        UpdateFrame();
        resetAttack();
        moveToDestination();
    }
}
