using UnityEngine;

public class Creep : MonoBehaviour
{
	// --- PUBLIC VARIABLES
	public float life = 1;
	public float velocity = 1;
	
	// --- PRIVATE VARIABLES
	private int player;
	
	//Ammount of gold given to enemy on creep death
	public int Supply;
	
	//Attack value that the creep inflicts over a mine
	public float MineAtt;
	
	//Attack value that the creep inflicts over an enemy base
	public float Attack;
	
	//Delay in seconds between creeps attacks
	public float AttDelay;
	
	//Delay in seconds between mine attacks
	public float MineDelay;
	
	// Dificulty of the tower to land the shot to this creep
	public int Threat;
	
	float dist;
	Bezier bezier;
	GameObject mine;
	GameObject baseEnemy;
	
	float timerMine, timerAtt;
	
	float _TimerSlow;
	float _SlowEffect;
	
	private Connection_GUI connection;

	// --- METHODS
	private bool start = false;
	
	/// <summary>
	/// type must index both CreepLife and CreepVelocity, which initCreep checks first. The creep
	/// walks the opponent's path toward the opponent's base.
	/// </summary>
	public void init(GameObject mine, int player, int type)
	{
		dist = 0;
		this.player = player;
		this.mine = mine;
		
		baseEnemy = GameObject.FindGameObjectWithTag("Base"+(1-player));
	
		GameObject obj = GameObject.FindGameObjectWithTag("Bezier"+(1-player));
		bezier = (Bezier) obj.GetComponent("Bezier");

		start = true;
		
		GameObject obj2 = GameObject.FindGameObjectWithTag("Connection_GUI");
		connection = (Connection_GUI) obj2.GetComponent("Connection_GUI");
		
		
		life = connection.CreepLife[type];
		velocity = connection.CreepVelocity[type];
	}
	
	/// <summary>
	/// When the timer expires, the slow is cleared.
	/// </summary>
	void Slow() {
		_TimerSlow -= Time.deltaTime;
		
		if(_TimerSlow < 0) {
			_SlowEffect = 0;
			_TimerSlow = 0;
		}
	}
	// Update is called once per frame
	void Update ()
	{	
		// Only the server simulates creeps. Other peers follow walkCreep.
		if(!start || !Network.isServer)
			return;
		
		timerMine += Time.deltaTime;
		timerAtt += Time.deltaTime;
		
		Slow();
		
		// Keeps walking until within 5 units of its mine. A destroyed mine compares equal to null,
		// so the creep resumes walking.
		if(mine == null || (mine.transform.position - this.transform.position).magnitude > 5) {

			// dist is arc length along the path. slow caps _SlowEffect at velocity, so the step is
			// never negative.
			dist += (velocity - _SlowEffect) * Time.deltaTime;
				
			bool res = bezier.go(this.gameObject, dist);
			
			connection.networkView.RPC("walkCreep", RPCMode.Others, this.networkView.viewID, this.transform.position, this.transform.rotation);
			
			// go fails within 20 units of the path end. The creep then stays put and hits the base
			// once every AttDelay.
			if(!res) {
				if(baseEnemy != null && timerAtt >= AttDelay) {
		            Base mbase = (Base) baseEnemy.GetComponent("Base");
		            mbase.dano(Attack);
		            connection.networkView.RPC("danoBase", RPCMode.Others, baseEnemy.networkView.viewID, Attack);
		            timerAtt = 0;
		        }
			}
			
			return;
		}	
		
		if(timerMine >= MineDelay) {
			Mine miner = (Mine) mine.GetComponent("Mine");
			float miner_dano = miner.dano(MineAtt);		
			// Credits the amount actually mined to this creep's side.
			connection.Gold[player] += miner_dano;
			connection.networkView.RPC("danoMine", RPCMode.Others, miner.networkView.viewID, miner_dano, player);
			
			if(miner.Gold <= 0) {
				Destroy(mine);	
			}
			timerMine = 0;
		}
		
		
	}
	

	
	/// <summary>
	/// Returns true when the damage kills the creep.
	/// </summary>
	public bool dano(float damage)
	{
		life -= damage;
		if(life <= 0) {
			Destroy(this.gameObject);
			return true;
		}
		
		return false;
	}
	
	public void slow(float slow, float duration) {
		_TimerSlow = duration;
		// A new slow replaces the previous one. The cap lets a creep stall but never move
		// backward.
		_SlowEffect = slow > velocity ? velocity : slow;
	} 
}
