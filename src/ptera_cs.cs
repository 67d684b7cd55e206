using UnityEngine;

public class ptera_cs : dino_cs
{
    public override void Awake()
    {
        base.Awake();
        setTagName(tag);
        setFlying(true);
        setAltitude(transform.position.y);
    }

    void Update()
    {
        UpdateFrame();
        if (!isDead && !arrived)
        {
            // As the player it keeps its height; as an AI it flies straight at its destination.
            Vector3 target = AI ? destination : new Vector3(destination.x, getAltitude(), destination.z);
            transform.position = Vector3.MoveTowards(transform.position, target, walkSpeed * scale * Time.deltaTime);
            transform.rotation = characterTargetRotation;
            arrived = transform.position == target;
        }
        resetAttack();
    }
}
