/*
 * Rope-pull target for plain objects: while pulled it sits on the carried-block layer, and on
 * release its stored layer is restored and the level controller is told it moved.
 */
using UnityEngine;

public class Pullable : MonoBehaviour, IPullable
{
    private int stashLayer;

    public void StartPull(Vector2 knotPosition,Direction pullDirection)
    {
        stashLayer = gameObject.layer;
        gameObject.layer = Utils.carriedBlockLayer;
    }

    public void StopPull()
    {
        gameObject.layer = stashLayer;
        Singleton<LevelController>.Instance.ObjectReplaced(transform);
    }

    public Vector2 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public bool IsDestroyed()
    {
        return this == null;
    }
}
