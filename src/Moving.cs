/*
 * Moves a Rigidbody2D object along straight runs of cells at constant velocity. MoveToSolid probes
 * the cells ahead with OverlapPoint and sets the velocity. A run ends on a Stop call, on a child
 * Sensor hit, on crossing a point set by StopOnPlace, or at the first cell boundary after
 * StopSmooth; each of these ends in _OnEndLine. That method resets state, fires OnEndLine and
 * starts any queued direction. A pushable block hit by the sensor is held as pending, attached as
 * a child once within one unit, and dropped onto the grid after the run ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class Moving : MonoBehaviour
{
    //nextDirection - указывает, куда двинется объект при проезжании ЦЕНТРА клетки
    
    public CellAdress curCell { get; private set; }
    public Direction moveDirection { get; private set; }

    public bool canPush;
    public float freeVelocity = 2f;
    public float pushVelocity = 1f;

    private Rigidbody2D rb;
    private BoxCollider2D sensor;
    
    /// <summary>
    /// Set only when allowInputStack is on and a move is running; _OnEndLine consumes it.
    /// </summary>
    private Direction nextDirection;

    private Transform childBlock;
    /// <summary>
    /// True from the moment a block is grabbed until it is dropped. Update uses it to notice when
    /// the block reference is gone without a drop.
    /// </summary>
    private bool hasChildBlock;

    /// <summary>
    /// (-1, -1) means no stop point.
    /// </summary>
    private CellAdress stopPoint;
    private Vector2 prevRbPosition;

    private bool stopSmooth;
    private SimpleCommand stopSmoothCallback;

    private PendingData pd = new PendingData();     //для блоков, толкаемых на доске

    /// <summary>
    /// Colliders with these tags are treated as absent, both when probing the cells ahead and on
    /// sensor hits.
    /// </summary>
    protected HashSet<string> ignoreSensorTags;
    protected bool allowInputStack;

    public event OnEndLineEventDelegate OnEndLineEvent;

    protected virtual void Awake()
    {
        moveDirection = Direction.NONE;
        rb = GetComponent<Rigidbody2D>();
        // Requires a child named "Sensor" with a BoxCollider2D.
        sensor = transform.Find("Sensor").GetComponent<BoxCollider2D>();

        curCell = CellAdress.FromPosition(rb.position);
        OnCellEntered(curCell);

        GetComponentInChildren<Sensor>().OnSensorTriggered += SensorTriggered;
        stopPoint = new CellAdress(-1, -1);
        prevRbPosition = rb.position;
        pd.childBlock = null;
    }

    protected virtual void OnDestroy()
    {
        GetComponentInChildren<Sensor>().OnSensorTriggered -= SensorTriggered;
    }

    ///returns if could move
    public virtual bool MoveToSolid(Direction direction)
    {
        if (direction == Direction.NONE)
        {
            return false;
        }
        // While moving, a new direction is queued rather than applied, and the call reports false.
        if (allowInputStack && moveDirection != Direction.NONE)
        {
            nextDirection = direction;
            return false;
        }
        int unpassableLayers = Utils.unpassableMask;
        float velocity = freeVelocity;
        // Probes the centre of the next cell. A pushable there needs canPush and a free cell
        // beyond it, and the push then runs at pushVelocity.
        Collider2D hit = FilterCollider(Physics2D.OverlapPoint(rb.position + Utils.halfVector + direction.ToVector(), unpassableLayers));
        if (hit != null)
        {
            if (canPush && Utils.LayerInMask(hit.gameObject.layer, Utils.pushableMask))  //толкаем ящик, если это возможно
            {
                hit = FilterCollider(Physics2D.OverlapPoint(rb.position + Utils.halfVector + direction.ToVector() * 2f, unpassableLayers));
                if (hit != null)
                {
                    return false;
                }
                velocity = pushVelocity;
            }
            else
            {
                return false;       //если на пути стена
            }
        }
        moveDirection = direction;
        rb.velocity = direction.ToVector() * velocity;
        // Puts the sensor 0.25 units ahead plus one physics step of travel; at velocity 2 and a
        // fixedDeltaTime of 0.02, that is 0.29 units.
        sensor.transform.localPosition = Utils.halfVector + DirectionExtension.ToVector(moveDirection) * (0.25f + velocity * Time.fixedDeltaTime);
        OnStartLine(curCell);

        return true;
    }

    ///остановиться в ближайшем алайненном "ящике" -- центре взаимодействия с объектами
    public virtual void Stop()                      
    {
        // Does not snap to the grid itself; the FixedUpdate callers call AlignToGrid after it.
        rb.velocity = Vector2.zero;
        nextDirection = Direction.NONE;
        _OnEndLine(curCell);
    }

    protected virtual void FixedUpdate()
    {
        UpdateCellPosition();

        CheckPendingBlockToTake(rb.position);
        CheckPendingBlockToDrop(rb.position);

        if (curCell == stopPoint)
        {
            // Only a crossing in the +x or +y direction is detected: the previous position must
            // lie below the stop coordinate and the current one above it, on the same row or
            // column.
            if ((prevRbPosition.x < stopPoint.x && rb.position.x > stopPoint.x && curCell.y == stopPoint.y) ||
                (prevRbPosition.y < stopPoint.y && rb.position.y > stopPoint.y && curCell.x == stopPoint.x))
            {
                Stop();
                AlignToGrid();
            }
        }
        if (stopSmooth)
        {
            // A change in the integer part of x or y means a cell boundary was crossed, and a body
            // already at rest also stops.
            if (Mathf.FloorToInt(prevRbPosition.x) != Mathf.FloorToInt(rb.position.x) ||
                Mathf.FloorToInt(prevRbPosition.y) != Mathf.FloorToInt(rb.position.y) ||
                rb.velocity == Vector2.zero)
            {
                Stop();
                AlignToGrid();
            }
        }
        // Stored after the checks, so the next step compares against this frame's position.
        prevRbPosition = rb.position;
    }

    private Collider2D FilterCollider(Collider2D collider)
    {
        if (collider != null && ignoreSensorTags != null)
        {
            if (ignoreSensorTags.Contains(collider.tag))
            {
                return null;
            }
        }

        return collider;
    }

    private void Update()
    {
        CheckPendingBlockToTake(transform.position);
        // Both references are null without a drop, for example when the block was destroyed, so
        // the sensor offset is restored for free movement.
        if (hasChildBlock && pd.childBlock == null && childBlock == null)
        {
            hasChildBlock = false;
            OnLostChildBlock();
        }
    }

    public void StopOnPlace(CellAdress cellAdress)
    {
        stopPoint = cellAdress;
    }

    public void StopSmooth(SimpleCommand callback = null)
    {
        stopSmooth = true;
        stopSmoothCallback = callback;
    }

    private void CheckPendingBlockToTake(Vector2 position)
    {
        // The block is taken once it is within one unit: Update measures from transform.position,
        // FixedUpdate from rb.position.
        if (pd.childBlock != null && childBlock == null && Vector2.Distance(position, pd.childBlock.position) <= 1)
        {
            childBlock = pd.childBlock;
            pd.childBlock = null;
            childBlock.SetParent(transform);
            // Carried as a child one unit ahead in the move direction.
            childBlock.localPosition = DirectionExtension.ToVector(this.moveDirection);
        }
    }

    private void CheckPendingBlockToDrop(Vector2 position)
    {
        if (pd.childBlock != null && childBlock != null && Vector2.Distance(position, pd.childBlock.position) <= 1)
        {
            childBlock.SetParent(Singleton<MapReader>.Instance.transform);
            // Placed one unit ahead in the direction saved when the run ended, rounded to whole
            // cells, after which LevelController is told of the move.
            Vector2 positionToSet = position + DirectionExtension.ToVector(pd.direction);
            positionToSet.x = Mathf.Round(positionToSet.x);
            positionToSet.y = Mathf.Round(positionToSet.y);
            childBlock.position = positionToSet;
            Singleton<LevelController>.Instance.ObjectReplaced(childBlock);
            childBlock = null;
            pd.childBlock = null;
            hasChildBlock = false;
        }
    }

    private void UpdateCellPosition()
    {
        CellAdress newCell = CellAdress.FromPosition(rb.position);
        if (newCell != curCell)
        {
            curCell = newCell;
            OnCellEntered(curCell);
        }
    }

    private void SensorTriggered(Collider2D collision)
    {
        if (FilterCollider(collision) == null)
        {
            return;
        }
        // A block is grabbed only when none is held and the cell beyond it is free; otherwise it
        // is handled like a wall below.
        if (canPush && childBlock == null && Utils.LayerInMask(collision.gameObject.layer, Utils.pushableMask))
        {
            Vector2 tmp = collision.transform.position;
            if (Physics2D.OverlapPoint(tmp + Utils.halfVector + DirectionExtension.ToVector(moveDirection), Utils.unpassableMask) == null)
                //проверка есть ли препятствие за объектом
            {
                hasChildBlock = true;
                pd.childBlock = collision.transform;
                pd.layer = pd.childBlock.gameObject.layer;
                // Kept on the carried layer while held; _OnEndLine restores the saved layer.
                pd.childBlock.gameObject.layer = Utils.carriedBlockLayer;
                // Moves the sensor 1.25 units ahead so that it looks past the carried block.
                sensor.transform.localPosition = Utils.halfVector + DirectionExtension.ToVector(moveDirection) * (1.25f + pushVelocity * Time.fixedDeltaTime);
                rb.velocity = DirectionExtension.ToVector(moveDirection) * pushVelocity;
                Singleton<ParticleSpawner>.Instance.Run(ParticleType.MistCloud, Utils.halfVector, collision.transform);
                return;
            }
        }
        AlignToGrid();              //вручную выровнять по сетке, ибо как нам на 100% п
        rb.velocity = Vector2.zero; //в позицию против стенки мы заехали - мы не узнаем наверняка
        UpdateCellPosition();
        _OnEndLine(curCell);
    }

    private void AlignToGrid()
    {
        Vector2 pos = rb.position;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        rb.MovePosition(pos);
    }
    
    private void _OnEndLine(CellAdress adress)
    {
        // Brings the sensor back to the cell centre while idle.
        sensor.transform.localPosition = Utils.halfVector;
        if (childBlock != null)
        {
            // Hands the held block back to pending with the current direction, so
            // CheckPendingBlockToDrop places it at the next FixedUpdate.
            pd.childBlock = childBlock;
            pd.direction = moveDirection;
            childBlock.gameObject.layer = pd.layer;
        }
        if (stopSmooth)
        {
            stopSmooth = false;
            if (stopSmoothCallback != null)
            {
                stopSmoothCallback();
            }
            stopSmoothCallback = null;
        }

        // The queued direction is read before the reset. moveDirection must be NONE before
        // MoveToSolid runs, or the call would queue the move again.
        Direction next = nextDirection;
        moveDirection = Direction.NONE;
        nextDirection = Direction.NONE;
        stopPoint.Set(-1, -1);
        OnEndLine(adress);

        if (next != Direction.NONE)                //если мы попросили двигаться после этой клетки
        {
            MoveToSolid(next);
        }
    }

    public void SetFreeVelocity(float velocity)
    {
        freeVelocity = velocity;
        // Zero halts the body at once. Any other value rewrites the velocity along moveDirection
        // when the current speed differs from it.
        if (velocity == 0f)
        {
            rb.velocity = Vector2.zero;
        }
        else
        {
            float rbMagnitude = rb.velocity.magnitude;
            if (rbMagnitude == 0 || rbMagnitude != velocity)
            {
                rb.velocity = DirectionExtension.ToVector(moveDirection) * freeVelocity;
            }
        }
    }

    //блок для замедления когда бросим линере -- корректируем положение сенсора
    private void OnLostChildBlock()
    {
        // Uses the same offset formula as a free move in MoveToSolid.
        sensor.transform.localPosition = Utils.halfVector + DirectionExtension.ToVector(moveDirection) * (0.25f + freeVelocity * Time.fixedDeltaTime);
    }
    
    protected virtual void Die()
    {
        Singleton<LevelController>.Instance.DestroyObject(gameObject);
    }

    protected virtual void OnStartLine(CellAdress adress)
    {

    }

    /// <summary>
    /// Subclasses that override this must call the base method, or OnEndLineEvent is not raised.
    /// </summary>
    protected virtual void OnEndLine(CellAdress adress)
    {
        if (OnEndLineEvent != null)
        {
            OnEndLineEvent(adress);
        }
    }

    protected virtual void OnCellEntered(CellAdress adress)
    {
        
    }

    private struct PendingData
    {
        public Transform childBlock;
        public Direction direction;
        public int layer;
    }
}
