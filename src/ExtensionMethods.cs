/*
 * Conversion helpers: reading a LitJson number as a float whether it holds an integer or a double,
 * and mapping the Direction enum to a unit vector, a rotation angle in degrees, its opposite and
 * its clockwise neighbour.
 */
using LitJson;
using UnityEngine;

public static class ExtensionMethods {

    public static float ToFloat(this JsonData jsonData)
    {

        // JsonData keeps integers and doubles apart, so each kind is read through its own cast.
        if (jsonData.IsInt)
            return (int)jsonData;
        else
            return (float)(double)jsonData;
    }
}

public static class DirectionExtension
{

    /// <summary>
    /// Indexed by the Direction's integer value, so this array and the angles below must follow the
    /// enum's declaration order; the first entry is the zero vector.
    /// </summary>
    static Vector2[] directions = new Vector2[] {

        Vector2.zero,
        Vector2.right,
        Vector2.left,
        Vector2.up,
        Vector2.down

    };

    static float[] angles = new float[] {

        0f,
        0f,
        180.0f,
        90f,
        270f

    };

    public static Vector2 ToVector(this Direction direction)
    {

        return directions[(int)direction];
    }

    public static float ToAngle(this Direction direction)
    {

        return angles[(int)direction];
    }

    public static Direction Opposite(this Direction direction)
    {

        switch (direction)
        {

            case Direction.DOWN: return Direction.UP;
            case Direction.UP: return Direction.DOWN;
            case Direction.LEFT: return Direction.RIGHT;
            case Direction.RIGHT: return Direction.LEFT;
            case Direction.NONE: return Direction.NONE;
            default: throw new System.Exception();
        }
    }

    public static Direction RotateClockwise(this Direction direction)
    {
        switch (direction)
        {

            case Direction.DOWN: return Direction.LEFT;
            case Direction.UP: return Direction.RIGHT;
            case Direction.LEFT: return Direction.UP;
            case Direction.RIGHT: return Direction.DOWN;
            case Direction.NONE: return Direction.NONE;
            default: throw new System.Exception();
        }

    }
}
