/*
 * Moves a projectile toward its target each frame, only on the peer that owns its network view and
 * only after init has set the target and the attacker. Within one unit of the target, the
 * attacking Tower applies the hit, and the bullet is destroyed here and on the other peers through
 * killBullet. If the target disappears first, the bullet is removed the same way.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	public float Velocity;
	private GameObject _Target;
	private GameObject _Attacker;
	private Connection_GUI connection;
	private bool start = false;
	
	void Start ()
	{
		GameObject obj = GameObject.FindGameObjectWithTag("Connection_GUI");
		connection = (Connection_GUI) obj.GetComponent("Connection_GUI");
	}
	
	public void init(GameObject target, GameObject attacker)
	{
		_Target = target;
		_Attacker = attacker;
		start = true;
	}
	
	protected virtual void Update ()
	{
		if(!start || !networkView.isMine)
			return;
		
		if(_Target == null)
		{
			connection.networkView.RPC("killBullet", RPCMode.Others, this.networkView.viewID);
			Destroy(this.gameObject);
			return;
		}
			
		Vector3 dir = _Target.transform.position - this.transform.position;
		
		if(dir.magnitude < 1)
		{
			Tower tower = (Tower) _Attacker.GetComponent("Tower");
			tower.Attack_Creep(_Target);
			connection.networkView.RPC("killBullet", RPCMode.Others, this.networkView.viewID);
			Destroy(this.gameObject);
			return;
		}
		
		// dir is not normalized, so the step each frame shrinks as the bullet nears its target.
		this.transform.position = this.transform.position + dir * Velocity * Time.deltaTime;
	}
}
