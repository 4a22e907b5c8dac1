/// <summary>
/// The base for chess-piece enemies: it stores the ShahmatRules it belongs to and declares empty
/// virtual hooks for subclasses.
/// </summary>
public class ShahmatController : EnemyControllerBase 
{
	public ShahmatRules shahmatRules{get;set;}
	public int enemyNumInRules{get;set;}
	public virtual void StartMove(){}

	public virtual void PauseBeforeMadness(){}

	public virtual void StartMadness(){}

	public virtual void DoPeakHit(int damage){}

	public virtual void SetRulesController(ShahmatRules rules)
	{
		shahmatRules = rules;
	}
}
