/*
 * Draws a cross-shaped highlight of the cells a cast katana, shuriken or rope would reach from one
 * cell, and marks the objects and enemies it covers. Highlight creates four Line arms and runs one
 * Expand coroutine per arm; each arm grows a stretched sprite cell by cell while the ability's
 * placement test accepts the next cell. The placement tests pass hit objects to CatchObject, which
 * queues their sprites for the sine pulse in Update. Update also switches twinkling on or off for
 * enemies inside the cross bounded by the arms' tileCenter values. Stop tears all of this down,
 * and Redraw either rebuilds from the saved cell and item or re-extends the current arms.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class AbilityPath : Singleton<AbilityPath>
{
    /// <summary>
    /// One arm of the cross: a single sprite whose size grows along its direction, plus a cursor,
    /// tileCenter, that walks one cell per accepted tile.
    /// </summary>
    private class Line
    {
        private SpriteRenderer tile;                                        //используемый в отображении спрайт
        private Direction direction;
        /// <summary>
        /// Set by Stop so that a running Expand ends its loop instead of resizing a destroyed
        /// sprite.
        /// </summary>
        private bool destroyed;
        private CanPlaceTile placeTile;                     //делегат, каким именно способом выявлять может ли клетка быть осалена
        private int length;                                 //длина линии

        public Line(CellAdress start, Direction direction)
        {
            // For LEFT and DOWN the sprite is placed one unit right or up from the start cell's
            // corner, the same shift FloorPath.CreatePath uses for its trails.
            this.direction = direction;
            Vector2 pos = start.ToPosition();
            // The cursor starts on the cast cell itself, so the first placement test checks that
            // cell.
            tileCenter = pos + Utils.halfVector;
            if (direction == Direction.LEFT)
            {
                pos += Vector2.right;
            }
            else if (direction == Direction.DOWN)
            {
                pos += Vector2.up;
            }
            tile = GameObject.Instantiate(Instance.tile, pos, Quaternion.identity);
        }
        //центр последней удачно проверенной плитки
        public Vector2 tileCenter { get; private set; }

        //стереть последнюю плитку и начать продление заново
        public void Redraw()
        {
            // Undoes the count for the tile the cursor rests on, which Expand tests again and
            // counts once more if it still passes. ItemType.None would reach the default case and
            // throw, so this relies on placeTile having been set by an earlier Expand.
            length--;
            Instance.StartCoroutine(Expand(ItemType.None));
        }

        //протянуть линию, включая все плитки, подходящие под кастуемую способность
        //ходим, пока не упрёмся в препятствие (для катаны - крекер, стена, ящик)
        public IEnumerator Expand(ItemType itemType)
        {
            // The test is chosen on the first run only; later runs ignore itemType.
            if (placeTile == null)
            {
                switch (itemType)
                {
                    case ItemType.Katana:
                        placeTile = Instance.PlaceTileKatana;
                        break;
                    case ItemType.Shuriken:
                        placeTile = Instance.PlaceTileShuriken;
                        break;
                    case ItemType.Rope:
                        placeTile = Instance.PlaceTileRope;
                        break;
                    default:
                        throw new Exception();
                }
            }

            WaitForSeconds wait = new WaitForSeconds(0.03f);
            // Scratch value passed by ref to the test: shuriken and rope set it to 1 after
            // accepting a blocking object, so the next test fails and the arm ends just past that
            // object.
            int data = 0;
            while (!destroyed && placeTile(tileCenter, ref data))
            {
                length++;
                // If direction.ToVector() is (1, 0) and length is 3, size becomes (3, 1) once the
                // zero component is replaced by 1.
                Vector2 size = direction.ToVector() * length;
                if (size.x == 0f)
                {
                    size.x = 1f;
                }
                if (size.y == 0f)
                {
                    size.y = 1f;
                }
                this.tile.size = size;

                // Stepped after the wait, so a Redraw that stops the loop here finds tileCenter on
                // the last accepted tile.
                yield return wait;
                tileCenter += direction.ToVector();
            }
            // The loop exits with the cursor on the first rejected cell; stepping back leaves it
            // on the last accepted one, which IsInsideAbility reads as the arm's end. If the start
            // cell itself is rejected, the cursor ends one step behind the start.
            tileCenter -= direction.ToVector();
        }

        public void Stop()
        {
            destroyed = true;
            GameObject.Destroy(tile.gameObject);
        }
    }

    /// <summary>
    /// Prefab cloned once for each of the four arms.
    /// </summary>
    public SpriteRenderer tile;
    public float twinkleFrequency = 1;
    public float twinkleAmplitude = 2;
    /// <summary>
    /// Index order is LEFT, RIGHT, DOWN, UP; IsInsideAbility reads the arms by these indexes.
    /// </summary>
    private Line[] lines = new Line[4];

    float twinklePhase;
    /// <summary>
    /// True from Highlight until Stop; it keeps Stop, Redraw(false) and the enemy checks in Update
    /// from touching the arms while they are null.
    /// </summary>
    bool inProcess;
    List<SpriteRenderer> twinkleObjects = new List<SpriteRenderer>();
    /// <summary>
    /// Enemies currently twinkling, so Twinkle is called only when an enemy enters or leaves the
    /// cross.
    /// </summary>
    HashSet<Enemy> twinkleZombies = new HashSet<Enemy>();
    /// <summary>
    /// Kept so that Redraw(true) can rebuild the same highlight.
    /// </summary>
    CellAdress adress;
    ItemType itemType;

    public void Highlight(CellAdress adress, ItemType itemType)
    {
        this.adress = adress;
        this.itemType = itemType;

        // The previous highlight is torn down first, so its arms and raised sprites do not stay
        // behind.
        if (inProcess)
        {
            Stop();
        }

        lines[0] = new Line(adress, Direction.LEFT);
        lines[1] = new Line(adress, Direction.RIGHT);
        lines[2] = new Line(adress, Direction.DOWN);
        lines[3] = new Line(adress, Direction.UP);

        foreach (Line line in lines)
        {
            StartCoroutine(line.Expand(itemType));
        }

        inProcess = true;
    }

    public void Stop()
    {
        if (!inProcess)
        {
            return;
        }

        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].Stop();
            lines[i] = null;            //memory purge
        }

        foreach (SpriteRenderer obj in twinkleObjects)
        {
            if (obj == null)
            {
                continue;
            }
            // Reverses the sortingOrder++ from CatchObject and the pulse scale. A sprite caught
            // twice is in the list twice, so it is lowered twice as well.
            obj.sortingOrder--;
            obj.transform.localScale = Vector3.one;
        }
        twinkleObjects.Clear();
        // Restarts the next pulse at sin(0).
        twinklePhase = 0;

        inProcess = false;
    }

    public void Redraw(bool fullreset)
    {
        if (fullreset)
        {
            Highlight(adress, itemType);
            return;
        }

        if (!inProcess)
        {
            return;
        }
        // Stops every coroutine on this component, including each arm's running Expand, before
        // each arm restarts.
        StopAllCoroutines();
        foreach (Line line in lines)
        {
            line.Redraw();
        }
    }

    private void Update()
    {
        if (twinkleObjects.Count > 0)
        {
            twinklePhase += Time.deltaTime;
            float scale = Mathf.Sin(twinkleFrequency * twinklePhase);     //формула для красоту мерцания
            // Maps sin from -1..1 to 1..1 + twinkleAmplitude; with amplitude 2, sin values -1, 0
            // and 1 give scales 1, 2 and 3.
            scale = ((scale + 1f) / 2f) * twinkleAmplitude + 1f;
            Vector3 v = new Vector3(scale, scale, scale);
            foreach (SpriteRenderer sr in twinkleObjects)
            {
                if (sr == null)
                {
                    continue;
                }
                sr.transform.localScale = v;
            }
        }
        if (inProcess)
        {
            foreach (Enemy enemy in Singleton<UnitsController>.Instance.enemies)
            {
                if (IsInsideAbility(enemy.transform))
                {
                    if (twinkleZombies.Contains(enemy))
                    {
                        continue;
                    }
                    twinkleZombies.Add(enemy);
                    enemy.Twinkler.Twinkle(true);
                }
                else
                {
                    if (!twinkleZombies.Contains(enemy))
                    {
                        continue;
                    }
                    twinkleZombies.Remove(enemy);
                    enemy.Twinkler.Twinkle(false);
                }
            }

        }
        else
        {
            // Once the highlight is gone, enemies still marked are switched off together and the
            // set is emptied; destroyed enemies compare equal to null and are skipped.
            if (twinkleZombies.Count > 0)
            {
                foreach (Enemy obj in twinkleZombies)
                {
                    if (obj == null)
                    {
                        continue;
                    }

                    obj.Twinkler.Twinkle(false);
                }
                twinkleZombies.Clear();
            }
        }
    }


    /// <summary>
    /// Empty cells pass. A cracked wall or a non-crystal pushable is accepted and sets data to 1,
    /// so the shuriken passes exactly one such object. A plain wall or a crystal ends the arm
    /// before it. Colliders on other unpassable layers are accepted without setting data.
    /// </summary>
    private bool PlaceTileShuriken(Vector2 tileCenter, ref int data)
    {
        if (data == 1)
        {
            return false;
        }

        Collider2D collider = Physics2D.OverlapPoint(tileCenter, Utils.unpassableMask);
        if (collider == null)
        {
            return true;
        }

        int layer = collider.gameObject.layer;
        bool result = true;
        bool stop = false;
        if (layer == Utils.defaultLayer)
        {
            result = collider.CompareTag("WallCracked");
            stop = result;
        }
        else if (layer == Utils.pushableLayer)
        {
            result = !collider.CompareTag("Crystal");
            stop = result;
        }

        // Accepted objects are queued for the pulse, except those tagged MapBorder.
        if (result && !collider.CompareTag("MapBorder"))
        {
            CatchObject(collider);
        }

        if (stop && data == 0)
        {
            result = true;
            data = 1;
        }

        return result;
    }

    /// <summary>
    /// Empty cells pass. The first pushable object is caught and accepted, then data ends the arm
    /// after it. Any other collider ends the arm before it.
    /// </summary>
    private bool PlaceTileRope(Vector2 tileCenter, ref int data)
    {
        if (data == 1)
        {
            return false;
        }

        Collider2D collider = Physics2D.OverlapPoint(tileCenter, Utils.unpassableMask);
        if (collider == null)
        {
            return true;
        }

        if (collider.gameObject.layer == Utils.pushableLayer && data == 0)
        {
            CatchObject(collider);
            data = 1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Keeps no state in data, so the katana passes any number of cracked walls and non-crystal
    /// pushables and stops at the first plain wall or crystal.
    /// </summary>
    private bool PlaceTileKatana(Vector2 tileCenter, ref int data)
    {
        Collider2D collider = Physics2D.OverlapPoint(tileCenter, Utils.unpassableMask);
        if (collider == null)
        {
            return true;
        }

        int layer = collider.gameObject.layer;
        bool result = true;
        if (layer == Utils.defaultLayer)
        {
            result = collider.CompareTag("WallCracked");
        }
        else if (layer == Utils.pushableLayer)
        {
            result = !collider.CompareTag("Crystal");
        }

        if (result && !collider.CompareTag("MapBorder"))
        {
            CatchObject(collider);
        }

        return result;
    }

    /// <summary>
    /// Raises every child sprite's sorting order by one and adds it to the pulse list; Stop
    /// reverses both.
    /// </summary>
    private void CatchObject(Collider2D collision)
    {
        SpriteRenderer[] renderers = collision.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in renderers)
        {
            sr.sortingOrder++;
            twinkleObjects.Add(sr);
        }
    }

    /// <summary>
    /// Shifts the enemy's corner position by Utils.halfVector to compare it with the tile centres,
    /// then tests the vertical arm and the horizontal arm, each as a strip one unit wide. With DOWN
    /// ending at (3.5, 1.5) and UP at (3.5, 6.5), the point (3.5, 4.5) passes: x lies within 0.5 of
    /// 3.5 and y lies between 1 and 7.
    /// </summary>
    private bool IsInsideAbility(Transform transform)
    {
        float tolerance = 0.5f;
        Vector2 pos = transform.position;
        pos += Utils.halfVector;

        // Called only from Update while inProcess is true, so all four arms exist.
        Vector2 down = lines[2].tileCenter;
        Vector2 up = lines[3].tileCenter;

        if (pos.x > down.x - tolerance &&
            pos.x < down.x + tolerance &&
            pos.y > down.y - tolerance &&
            pos.y < up.y + tolerance)
        {
            return true;
        }

        Vector2 left = lines[0].tileCenter;
        Vector2 right = lines[1].tileCenter;
        if (pos.y > left.y - tolerance &&
            pos.y < left.y + tolerance &&
            pos.x > left.x - tolerance &&
            pos.x < right.x + tolerance)
        {
            return true;
        }

        return false;
    }

    //делегат в зависимости от того, какая способность использована,
    //тот или иной критерий выявления возможности осалить клетку
    private delegate bool CanPlaceTile(Vector2 start, ref int data);
}
