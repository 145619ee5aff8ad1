using UnityEngine;

//методы расширения для адресов клеток
public static class CellAdressExtension
{
    //позиция - клеточный угол
    public static Vector2 ToPosition(this CellAdress cellAdress)
    {
        return new Vector2(cellAdress.x, cellAdress.y);
    }
}
