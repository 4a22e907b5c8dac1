/*
 * Splits a three-digit style code into slash type, number and level.
 */
using UnityEngine;

public class StyleMove : MonoBehaviour
{
    public int slashType = -1;
    public int slashNum = -1;
    public int slashLev = -1;
    //slashType - первая цифра
    //slashNum - номер слеша
    //slashLev - уровень атаки
    public void SetStyle(int some)
    {
        // Reads the first three decimal digits, so 213 gives 2, 1 and 3; a negative or shorter
        // number makes the parse fail.
        string someStr = some.ToString();
        slashType = int.Parse(someStr.Substring(0, 1));
        slashNum = int.Parse(someStr.Substring(1, 1));
        slashLev = int.Parse(someStr.Substring(2, 1));
        
        return;
    }

    public void PrintIt()
    {
        print(slashType + "   " + slashNum + "   " + slashLev);

    }

}
