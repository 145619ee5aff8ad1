/*
 * Player character driven by swipes. Depending on the selected inventory item, a swipe throws a
 * shuriken, throws a rope, or moves the player until blocked; in katana mode it cuts through
 * enemies, crates and cracked walls. Callbacks from the Moving base class draw a floor path and
 * play direction particles. After each line ends they ask the level controller for a turn on the
 * next physics step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : Moving
{
    public Shuriken shurikenPrefab;
    public Sprite bombBurstSprite;
    public CharacterAbilityData agiltyAbilityData;
    public CharacterAbilityData strengthAbilityData;

    private bool needDeleteKatana;
    private HashSet<string> katanaIgnoreTags = new HashSet<string>() { "Crate", "WallCracked" };
    private bool needTurn;
    private int pathHandle = -1;
    private Rope rope;

    protected override void Awake()
    {
        base.Awake();

        var ps = GameManager.PersistentStorage;
        var agilty = ps.GetAbilityLevel(AbilityType.Agilty);
        // Example: an agility table value of 0.25 at the stored level makes freeVelocity 1.25
        // times its base; the stored level must be a valid index into value.
        freeVelocity *= (1 + agiltyAbilityData.value[agilty]);
        var strength = ps.GetAbilityLevel(AbilityType.Strength);
        pushVelocity *= (1 + strengthAbilityData.value[strength]);

        allowInputStack = true;
        Singleton<InputController>.Instance.OnSwipe += OnSwipe;

        var body = transform.Find("Body");
        body.GetComponent<Sensor>().OnSensorTriggered += OnBodyTouch;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        var body = transform.Find("Body");
        body.GetComponent<Sensor>().OnSensorTriggered -= OnBodyTouch;

        // Checked because the input controller may already be gone when the player is destroyed.
        if (Singleton<InputController>.Instance != null)
            Singleton<InputController>.Instance.OnSwipe -= OnSwipe;
    }

    private void OnBodyTouch(Collider2D collider)
    {
        var layer = collider.gameObject.layer;
        // Contacts other than pushables and cracked walls matter only if they are enemies. An
        // enemy kills the player unless the katana is selected; in that case the enemy, found on
        // the collider's parent, takes 100 damage.
        if ((layer != Utils.pushableLayer) && !collider.gameObject.CompareTag("WallCracked"))
        {
            if (layer == Utils.enemyLayer)
            {
                if (!KatanaMode)
                    Die();
                else
                {
                    Singleton<ParticleSpawner>.Instance.RunKatanaHit((Vector2)collider.transform.position + Utils.halfVector);
                    var enemy = collider.transform.parent.GetComponent<Enemy>();
                    enemy.GetDamage(100);
                }
            }
            return;
        }

        // Pushables and cracked walls are destroyed by touch only in katana mode.
        if (KatanaMode)
        {
            Singleton<ParticleSpawner>.Instance.RunKatanaHit((Vector2)collider.transform.position + Utils.halfVector);
            Singleton<LevelController>.Instance.DestroyObject(collider.gameObject);
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // The turn is deferred to the physics step after the line ends; needDeleteKatana is passed
        // to Turn and then reset.
        if (needTurn)
        {
            needTurn = false;
            Singleton<LevelController>.Instance.Turn(needDeleteKatana);
            needDeleteKatana = false;
        }
    }

    private void OnSwipe(Direction direction)
    {
        // A shuriken spawns one cell ahead and uses up one shuriken. A NONE swipe skips both the
        // shuriken and rope branches and goes on to MoveToSolid.
        if (ShurikenMode && (direction != Direction.NONE))
        {
            var position = curCell.ToPosition() + direction.ToVector();
            var shuriken = Instantiate<Shuriken>(shurikenPrefab, position, Quaternion.identity);
            shuriken.direction = direction;
            Singleton<Inventory>.Instance.RemoveItem(ItemType.Shuriken);
            return;
        }
        else if (RopeMode && (direction != Direction.NONE))
        {
            var position = curCell.ToPosition() + Utils.halfVector + direction.ToVector();
            // The rope is thrown only if no rope-mask collider is at the centre of the cell ahead;
            // otherwise the swipe does nothing.
            if (!Physics2D.OverlapPoint(position, Utils.ropeMask))
                StartCoroutine(ThrowRope(direction));
            return;
        }
        else if (KatanaMode)
        {
            // Katana mode turns pushing off and gives the base class the crate and cracked-wall
            // ignore set; other modes turn pushing on and clear that set.
            canPush = false;
            ignoreSensorTags = katanaIgnoreTags;
        }
        else
        {
            canPush = true;
            ignoreSensorTags = null;
        }

        MoveToSolid(direction);
    }

    IEnumerator ThrowRope(Direction direction)
    {
        // Player input stays locked until the rope reports ready. The Rope is taken from the third
        // child once and given its end callback.
        Singleton<InputController>.Instance.LockInput(LockChannel.Player);

        if (rope == null)
        {
            rope=transform.GetChild(2).GetComponent<Rope>();
            rope.onRopeThrowEnded = OnRopeThrowEnded;
        }
        rope.Throw(direction, curCell);
        
        while (!rope.ready) yield return null;

        Singleton<InputController>.Instance.LockInput(LockChannel.Player, false);
    }

    void OnRopeThrowEnded()
    {
        Singleton<Inventory>.Instance.RemoveItem(ItemType.Rope);

        // The path is redrawn only while ropes remain after this one is used up.
        if (Singleton<Inventory>.Instance.ItemsCount(ItemType.Rope) > 0)
            Singleton<AbilityPath>.Instance.Redraw(true);
    }

    protected override void Die()
    {
        base.Die();

        // A path opened on the current line is played out before the defeat is reported.
        if (pathHandle != -1)
            Singleton<FloorPath>.Instance.RunPath(pathHandle);

        Singleton<LevelController>.Instance.Defeat(DefeatType.Death);
    }

    protected override void OnStartLine(CellAdress adress)
    {
        base.OnStartLine(adress);

        // Recording katana mode at line start means one katana is removed when the line ends.
        needDeleteKatana = KatanaMode;

        // The handle is extended on each entered cell and played on line end or death.
        pathHandle = Singleton<FloorPath>.Instance.CreatePath(adress, moveDirection);

        var particleType = ParticleType.None;
        switch (moveDirection)
        {
            case Direction.DOWN:
                particleType = ParticleType.PlayerMoveDown;
                break;
            case Direction.UP:
                particleType = ParticleType.PlayerMoveUp;
                break;
            case Direction.LEFT:
                particleType = ParticleType.PlayerMoveLeft;
                break;
            case Direction.RIGHT:
                particleType = ParticleType.PlayerMoveRight;
                break;
        }

        // Any direction other than the four, such as NONE, leaves the type as None, so no particle
        // is played.
        if (particleType != ParticleType.None)
        {
            var particlePosition = curCell.ToPosition() + Utils.halfVector;
            Singleton<ParticleSpawner>.Instance.Run(particleType, particlePosition);
        }
    }

    protected override void OnCellEntered(CellAdress adress)
    {
        base.OnCellEntered(adress);

        if (pathHandle != -1)
            Singleton<FloorPath>.Instance.AppendToPath(pathHandle);
    }

    protected override void OnEndLine(CellAdress adress)
    {
        base.OnEndLine(adress);

        Singleton<FloorPath>.Instance.RunPath(pathHandle);
        // -1 marks that no path is open, so Die will not run this one again.
        pathHandle = -1;

        if (needDeleteKatana)
            Singleton<Inventory>.Instance.RemoveItem(ItemType.Katana);

        // needDeleteKatana is cleared once Turn has read it.
        needTurn = true;
    }

    /// <summary>
    /// Locks input, shows the bomb sprite with a hiding effect for one second, then hides the
    /// player while the burst, level damage and camera shake happen. After 0.3 s it restores the
    /// sprite, uses up the bomb, clears the selection and unlocks input; both waits use scaled
    /// time.
    /// </summary>
    public IEnumerator BombBurst()
    {
        Singleton<InputController>.Instance.LockInput(LockChannel.Player);

        var heroSR = GetComponent<SpriteRenderer>();
        var heroSprite = heroSR.sprite;
        var centerPos = curCell.ToPosition() + Utils.halfVector;

        heroSR.sprite = bombBurstSprite;
        Singleton<ParticleSpawner>.Instance.Run(ParticleType.NinjaHiding, centerPos);
        yield return new WaitForSeconds(1);

        heroSR.sprite = null;
        Singleton<ParticleSpawner>.Instance.Run(ParticleType.BombBurst, centerPos);
        Singleton<LevelController>.Instance.BombBurst(curCell);
        Singleton<CameraEffector>.Instance.Shake(ShakeType.Bomb);
        yield return new WaitForSeconds(0.3f);

        heroSR.sprite = heroSprite;
        Singleton<Inventory>.Instance.RemoveItem(ItemType.Bomb);
        Singleton<Inventory>.Instance.DeselectAll();

        Singleton<InputController>.Instance.LockInput(LockChannel.Player, false);
    }

    /// <summary>
    /// Each mode reads the inventory's selection on every access, so it follows selection changes
    /// at once.
    /// </summary>
    bool ShurikenMode => Singleton<Inventory>.Instance.SelectedItem == ItemType.Shuriken;
    bool KatanaMode => Singleton<Inventory>.Instance.SelectedItem == ItemType.Katana;
    bool RopeMode => Singleton<Inventory>.Instance.SelectedItem == ItemType.Rope;
}
