using UnityEngine;

/// <summary>
/// Ankylosaurus, the "Dino5" species.
/// </summary>
public class anky_cs : dino_cs
{
    public override void Awake()
    {
        base.Awake();
        setTagName("Dino5");
    }

    void Update()
    {
        UpdateFrame();
        resetAttack();
        moveToDestination();
    }
}
