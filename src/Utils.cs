/*
 * Shared helpers and cached physics layer values: a test for whether a layer is in a mask, the
 * axis-aligned direction between two cells, and masks built from the named layers.
 */
using UnityEngine;

public static class Utils {

    public static bool LayerInMask(int layer, LayerMask mask)
    {
        // For example, layer 8 gives bit 256, and the layer is in the mask when that bit is set.
        int layerBit = 1 << layer;
        return (mask & layerBit) != 0;
    }

    public static Direction FromCellToCellDirection(CellAdress fromCell, CellAdress toCell)
    {

        if(fromCell.y == toCell.y)
        {

            if (toCell.x > fromCell.x)
                return Direction.RIGHT;
            else if (toCell.x < fromCell.x)
                return Direction.LEFT;
        }
        else if(fromCell.x == toCell.x)
        {

            if (toCell.y > fromCell.y)
                return Direction.UP;
            else if (toCell.y < fromCell.y)
                return Direction.DOWN;
        }

        // Diagonal or identical cells have no single direction.
        return Direction.NONE;
    }

    public static readonly Vector2 halfVector = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// NameToLayer returns -1 for a layer name not defined in the project.
    /// </summary>
    public static readonly int pushableLayer = LayerMask.NameToLayer("Pushable");
    public static readonly int playerLayer = LayerMask.NameToLayer("Player");
    public static readonly int enemyLayer = LayerMask.NameToLayer("Enemy");
    public static readonly int carriedBlockLayer = LayerMask.NameToLayer("CarriedBlock");
    public static readonly int itemLayer = LayerMask.NameToLayer("Item");
    public static readonly int defaultLayer = LayerMask.NameToLayer("Default");
    public static readonly int sensorLayer = LayerMask.NameToLayer("Sensor");
    public static readonly int soulLayer = LayerMask.NameToLayer("Soul");

    public static readonly int pushableMask = 1 << pushableLayer;
    public static readonly int unpassableMask = (1 << defaultLayer) | (1 << pushableLayer);
    /// <summary>
    /// Every layer except Item, Sensor and Soul.
    /// </summary>
    public static readonly int bombBurstMask = ~((1 << itemLayer) | (1 << sensorLayer) | (1 << soulLayer));
    public static readonly int ropeMask = bombBurstMask;
}
