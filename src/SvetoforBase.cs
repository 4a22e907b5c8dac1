using UnityEngine;

/// <summary>
/// базовый класс для классов - светофоров
/// каждый светофор важен по признаку комнаты
/// и активности комнаты
/// поэтому по каждой комнате может быть разный свтофор-триггер
/// но они долны спосбны управлять общими ловушками и механизмами
/// типа ящик с красной крышкой выключает красные ловушки в данной комнате
/// </summary>
public class SvetoforBase : MonoBehaviour
{
	/// <summary>
	/// Stays -1 until SetRoomColor is called.
	/// </summary>
	public int roomColor = -1;
	public virtual void Start () {}

	public virtual void SetRoomColor(int someInt)
	{
		roomColor = someInt;
	}

	/// <summary>
	/// StartZone and StopZone do nothing here. Subclasses override them.
	/// </summary>
	public virtual void StartZone()
	{}

	public virtual void StopZone()
	{}
}
