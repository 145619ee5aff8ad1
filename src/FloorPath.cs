/*
 * Draws floor trails that fade away. CreatePath spawns a stretched sprite for a cell and direction
 * and returns an integer handle, and AppendToPath lengthens that trail by one cell per call.
 * RunPath hands the trail to a coroutine that shrinks it one cell per fadeDelay, then drops the
 * handle. The floorRunning flag makes fading trails take turns: each run waits while another is
 * fading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FloorPath : Singleton<FloorPath>
{
    public SpriteRenderer tilePrefab;

    /// <summary>
    /// Holds only trails that have not started fading; RunPath removes the entry, so a handle is
    /// invalid afterwards.
    /// </summary>
    private Dictionary<int, Path> paths = new Dictionary<int, Path>();
    int handleCounter;
    public float fadeDelay = 0.03f;

    bool floorRunning;

    public void AppendToPath(int pathHandle)
    {
        Path path = paths[pathHandle];
        path.Size++;
    }

    public int CreatePath(CellAdress cell, Direction direction)
    {
        Vector2 pos = cell.ToPosition();
        if (direction == Direction.LEFT)
        {
            pos += Vector2.right;
        }
        else if (direction == Direction.DOWN)
        {
            pos += Vector2.up;
        }
        SpriteRenderer sr = Instantiate(tilePrefab, pos, Quaternion.identity);
        Path path = new Path(sr, direction);
        paths[handleCounter] = path;

        // Post-increment returns the handle just stored; the first call returns 0 and leaves the
        // counter at 1.
        return handleCounter++;
    }

    public void RunPath(int pathHandle)
    {
        StartCoroutine(paths[pathHandle].Run());
        paths.Remove(pathHandle);
    }

    private class Path
    {
        private SpriteRenderer sr;
        private Direction direction;
        private int _size;
        public Path(SpriteRenderer sr, Direction direction)
        {
            this.sr = sr;
            this.direction = direction;
            _size = 0;            //ставим непохожее значение, чтобы у размера
            Size = 1;           //отработало подключение
        }

        public int Size
        {
            get { return _size; }
            set
            {
                // Equal values are ignored, which is why the constructor first sets _size to 0.
                if (_size == value)
                {
                    return;
                }
                _size = value;
                Vector2 size = direction.ToVector() * value;
                if (size.x == 0f)
                {
                    size.x = 1f;
                }
                if (size.y == 0f)
                {
                    size.y = 1f;
                }
                this.sr.size = size;
            }
        }

        public IEnumerator Run()
        {
            while (Singleton<FloorPath>.Instance.floorRunning)
            {
                yield return null;
            }
            Singleton<FloorPath>.Instance.floorRunning = true;
            while (Size > 0)
            {
                // Real time, so the fade ignores Time.timeScale.
                yield return new WaitForSecondsRealtime(Singleton<FloorPath>.Instance.fadeDelay);
                Size -= 1;
                // Each step moves the sprite one step along its direction as it loses one cell of
                // size.
                sr.transform.Translate(direction.ToVector());
            }
            // Releases the turn so that the next waiting run can start.
            Singleton<FloorPath>.Instance.floorRunning = false;
            Destroy(sr.gameObject);
        }
    }
}
