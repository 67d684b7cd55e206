using UnityEngine;

public class steg_cs : dino_cs
{
    public override void Awake()
    {
        base.Awake();
        setTagName(tag);
    }

    void Update()
    {
        UpdateFrame();
        if (!isDead && !arrived)
        {
            transform.position = Vector3.MoveTowards(transform.position, destination, walkSpeed * scale * Time.deltaTime);
            transform.rotation = characterTargetRotation;
            arrived = transform.position == destination;
        }
        resetAttack();
    }
}
