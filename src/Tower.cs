/*
 * Base for towers: each owner's copy picks the highest-threat enemy creep in range and fires a
 * networked bullet at it. tempo is capped at AttackSpeed, so a tower with no target stays ready
 * and fires as soon as one enters range. Subclasses define Attack_Creep, the effect on a hit
 * creep.
 */
using UnityEngine;

public abstract class Tower : MonoBehaviour {
	public float AttackSpeed;
	public float Range;
	public GameObject Bullet;
	public int Cost;
	protected Connection_GUI connection;
	protected float tempo;
	private int player;
	
	// Use this for initialization
	protected void Start () {
		tempo = AttackSpeed;
		if(Network.isServer)
			player = 0;
		else
			player = 1;
		GameObject go = GameObject.FindGameObjectWithTag("Connection_GUI");
		connection = (Connection_GUI)go.GetComponent ("Connection_GUI");
	}
	
	// Update is called once per frame
	protected void Update () {
		// Only the owning peer targets and fires. Others learn of each bullet through the
		// initBullet RPC.
		if(!networkView.isMine)
			return;
		tempo = Mathf.Min(Time.deltaTime + tempo, AttackSpeed);
		if(tempo >= AttackSpeed) {
			GameObject creep = chooseCreep();
			if(creep == null) 
				return;
			GameObject bul = (GameObject)Network.Instantiate(Bullet, transform.position, Quaternion.identity, 0);
			Bullet b = (Bullet)bul.GetComponent("Bullet");
			b.init(creep, gameObject);
			connection.networkView.RPC("initBullet", RPCMode.Others,bul.networkView.viewID, creep.networkView.viewID, networkView.viewID);
			tempo = 0.0f;
		}
	}

	private GameObject chooseCreep() {
		GameObject[] creeps = GameObject.FindGameObjectsWithTag("Creep" + (1 - player));
		GameObject lastCreep = null;
		int lastThreat = -1;
		foreach(GameObject c in creeps) {
			Vector3 dist = c.transform.position - transform.position;
			Creep creep = (Creep)c.GetComponent("Creep");
			// The comparison is strict, so on equal threat the creep found first is kept. Starting
			// lastThreat at -1 lets a threat of 0 qualify.
			if(creep.Threat > lastThreat && dist.magnitude < Range) {
				lastCreep = c;
				lastThreat = creep.Threat;
			}
		}
		return lastCreep;
	}
	
	public abstract void Attack_Creep(GameObject creep);
}
