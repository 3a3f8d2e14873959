/*
 * Runs the networked match. An on-screen menu either joins as a client or hosts a one-client
 * server, and once the client connects, the init RPC builds the scene on both peers. Each peer
 * builds its own side's squares, mines and base, creating them with Network.Instantiate and
 * sending RPCs that copy rotation or mine order to the other peer. The remaining RPC handlers find
 * an object by tag and NetworkViewID, usually trying side 0's tag before side 1's, and apply the
 * damage, movement, slow or removal sent by the owning peer. Prefabs, gold and creep stats are
 * lists indexed by side or by creep type.
 */
using UnityEngine;
using System.Collections.Generic;

public class Connection_GUI : MonoBehaviour
{
	// -- PUBLIC VARIABLES
	public GameObject Luz;
	public GameObject Terrain;
	public GameObject Game_GUI;
	/// <summary>
	/// Indexed by side: index 0 for the server and index 1 for the client, as init chooses.
	/// </summary>
	public List<GameObject> Players;
	public List<GameObject> Mines;
	public List<GameObject> Squares;
	public List<GameObject> Beziers;
	public List<GameObject> Bases;
	/// <summary>
	/// Gold per side, raised by mining in Creep.Update and in danoMine.
	/// </summary>
	public List<float> Gold;
	/// <summary>
	/// Creep stats per creep type, read by Creep.init. initCreep ignores any type that falls
	/// outside either list.
	/// </summary>
	public List<float> CreepVelocity;
	public List<float> CreepLife;
	
	// -- PRIVATE VARIABLES
	private string remoteIP = "lan-host.example";
	private int remotePort = 25000;
	private bool useNAT = false;
	private int listenPort = 25000;
	
	// -- METHODS
	void OnGUI()
	{
		// While disconnected, shows the join and host controls. Otherwise it shows this peer's
		// address and a disconnect button.
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			// cliente
			if(GUI.Button(new Rect(10,10,100,30),"Connect"))
				Network.Connect(remoteIP,remotePort);
			
			// server
			if(GUI.Button(new Rect(10,50,100,30),"Start Server"))
			{
				// Each Network.Instantiate uses a view ID, and one side alone creates 118 objects:
				// 114 squares, 3 mines and 1 base.
				Network.minimumAllocatableViewIDs=100000;
				// Allows a single incoming connection, so a match has exactly two peers.
				Network.InitializeServer(1, listenPort,useNAT);
			}
			
			remoteIP = GUI.TextField (new Rect(120,10,100,20), remoteIP);
			int port;
			// remotePort changes only when the field parses as an integer; otherwise the previous
			// port stays.
			if(int.TryParse(GUI.TextField(new Rect(230,10,40,20), remotePort.ToString()), out port))
				remotePort = port;
		}
		else
		{
			GUI.Box (new Rect(140,20,180,20), "IP Adress: "+Network.player.ipAddress+":"+Network.player.port.ToString());
			
			if(GUI.Button(new Rect(10,10,100,50),"Disconnect"))
				Network.Disconnect(200);
		}
		
	}
	
	void OnConnectedToServer()
	{	
		// Sent with RPCMode.All, so init runs both on this client and on the server, and each
		// builds its own side.
		networkView.RPC("init", RPCMode.All);
	}
	
	void OnPlayerConnected(NetworkPlayer player)
	{
		// Removes the new player from this network view's scope, so this view does not synchronize
		// its state to that player.
		networkView.SetScope(player,false);
	}
	
	[RPC]
	void init()
	{
		Instantiate (Luz);
		Instantiate (Terrain);
		
		createBeziers();
		
		// The server always takes side 0 and the client side 1. Each peer creates only its own
		// side's networked objects, and the other peer receives them as replicated copies.
		if(Network.isServer)
		{
			Instantiate(Players[0],new Vector3(127,80,50),Quaternion.Euler(56,0,0));
			
			createSquares(0);
		}
		else
		{
			Instantiate(Players[1],new Vector3(-95,80,-128),Quaternion.Euler(56,0,0));
			
			createSquares(1);
		}
		
		Instantiate (Game_GUI);
	}
	
	/// <summary>
	/// Builds one side's objects along that side's curve: rows of squares every 50 samples, three
	/// mines at fixed samples and the base at the final point. With 1001 points, i runs from 50 to
	/// 950, giving 19 rows of 6 squares.
	/// </summary>
	void createSquares(int id) {
		
		GameObject b = GameObject.FindGameObjectWithTag("Bezier"+id);
		Bezier bezier = (Bezier) b.GetComponent("Bezier");
		
		GameObject obj;
		Mine mine;
		
		for(int i=50; i<bezier.points.Length-50; i+=50) {

        	Vector3 dir = bezier.points[i] - bezier.points[i-1];			
			// aux is the horizontal direction perpendicular to the path at sample i. For example,
			// a direction of (1,0,0) gives (0,0,-1). Squares sit 12, 24 and 36 units out on each
			// side, one unit below the curve.
			Vector3 aux = new Vector3(dir.z,0,-dir.x).normalized;
			Vector3 offset = new Vector3(0f,-1,0f);
			
			for (int j=1; j<=3; j++) {
				
				obj = (GameObject) Network.Instantiate(Squares[id], bezier.points[i] +  aux*12*j + offset, Quaternion.identity,0);
				obj.transform.LookAt(bezier.points[i]);
				// The rotation is set after instantiation, so it is sent separately. fixSquare
				// finds the remote copy by view ID and applies it.
				networkView.RPC ("fixSquare",RPCMode.Others, obj.transform.rotation, id, obj.networkView.viewID);
				obj = (GameObject) Network.Instantiate(Squares[id], bezier.points[i] -  aux*12*j + offset, Quaternion.identity,0);
				obj.transform.LookAt(bezier.points[i]);
				networkView.RPC ("fixSquare",RPCMode.Others, obj.transform.rotation, id, obj.networkView.viewID);
			}


		}

		// The mines at samples 300, 600 and 800 get pos 0, 1 and 2. initCreep sorts by pos, so
		// fixMine also sends pos to the other peer.
		obj = (GameObject) Network.Instantiate(Mines[id], bezier.points[300], Quaternion.identity,0);
		obj.transform.LookAt(bezier.points[300]);
		mine = (Mine) obj.GetComponent("Mine");
		mine.pos = 0;
		networkView.RPC ("fixMine",RPCMode.Others, obj.transform.rotation, id, obj.networkView.viewID, 0);
		obj = (GameObject) Network.Instantiate(Mines[id], bezier.points[600], Quaternion.identity,0);
		obj.transform.LookAt(bezier.points[600]);
		mine = (Mine) obj.GetComponent("Mine");
		mine.pos = 1;
		networkView.RPC ("fixMine",RPCMode.Others, obj.transform.rotation, id, obj.networkView.viewID, 1);
		obj = (GameObject) Network.Instantiate(Mines[id], bezier.points[800], Quaternion.identity,0);
		obj.transform.LookAt(bezier.points[800]);
		mine = (Mine) obj.GetComponent("Mine");
		mine.pos = 2;
		networkView.RPC ("fixMine",RPCMode.Others, obj.transform.rotation, id, obj.networkView.viewID, 2);


		// The base sits at the curve's last point, where Bezier.go starts returning false for the
		// creeps walking it.
		Network.Instantiate(Bases[id], bezier.points[bezier.points.Length-1] , Quaternion.identity,0);
		
	}
	
	[RPC]
	void fixSquare(Quaternion rot, int id, NetworkViewID idSquare)
	{
		// Only the given side's tag is searched. If no copy with this view ID exists yet, the
		// rotation is dropped.
		GameObject[] sqs = GameObject.FindGameObjectsWithTag("Square"+id);
		foreach (GameObject sq in sqs) {
			if(sq.networkView.viewID == idSquare) {
				sq.transform.rotation = rot;
				break;
			}
		}
		
	}
	
	[RPC]
	void fixMine(Quaternion rot, int id, NetworkViewID idMine, int pos)
	{
		GameObject[] mines = GameObject.FindGameObjectsWithTag("Mine"+id);
		foreach (GameObject mi in mines) {
			if(mi.networkView.viewID == idMine) {
				mi.transform.rotation = rot;
				Mine mine = (Mine) mi.GetComponent("Mine");
				mine.pos = pos;
				break;
			}
		}
		
	}
	
	[RPC]
	void initCreep(int index, int id, NetworkViewID creepID, int type)
	{
		// Finds the creep by view ID among side id's creeps, then gives it a target from the enemy
		// side's mines, ordered by pos. Once a mine is destroyed, index counts only the remaining
		// ones. An index outside the list gives the creep no mine, and an unknown type leaves the
		// creep uninitialized.
		GameObject []creeps = GameObject.FindGameObjectsWithTag("Creep"+id);
		foreach (GameObject creep in creeps) {
			
			Creep c = (Creep) creep.GetComponent("Creep");
			
			if(creep.networkView.viewID == creepID) {
				if(type < 0 || type >= CreepLife.Count || type >= CreepVelocity.Count)
					break;
				GameObject []mines = GameObject.FindGameObjectsWithTag("Mine"+(1-id));
				// Subtracting pos values sorts the mines in ascending pos order, for example 0, 1,
				// 2.
				System.Array.Sort(mines, (a, b) => ((Mine)a.GetComponent("Mine")).pos - ((Mine)b.GetComponent("Mine")).pos);
				if(index >= 0 && index < mines.Length)
					c.init(mines[index],id, type);
				else
					c.init(null,id, type);
				break;
			}
		}
	}
	
	[RPC]
	void killBullet(NetworkViewID idBullet)
	{
		// Returns on the first match among side 0's bullets and searches side 1's only if none
		// matches.
		GameObject []bullets = GameObject.FindGameObjectsWithTag("Bullet0");
		foreach(GameObject bullet in bullets) {
			if(bullet.networkView.viewID == idBullet) {
				Destroy(bullet);
				return;
			}
		}
		
		bullets = GameObject.FindGameObjectsWithTag("Bullet1");
		foreach(GameObject bullet in bullets) {
			if(bullet.networkView.viewID == idBullet) {
				Destroy(bullet);
				break;
			}
		}	
	}
	
	[RPC]
	void attackCreep(NetworkViewID idCreep, float attack)
	{
		// Applies the damage sent by the peer that owns the hit. Creep.dano destroys the creep
		// once its life falls to zero or below.
		GameObject []creeps = GameObject.FindGameObjectsWithTag("Creep0");
		foreach(GameObject obj in creeps) {
			Creep creep = (Creep) obj.GetComponent("Creep");
			if(obj.networkView.viewID == idCreep) {
				
				creep.dano(attack);
				return;
			}
		}
		
		creeps = GameObject.FindGameObjectsWithTag("Creep1");
		foreach(GameObject obj in creeps) {
			Creep creep = (Creep) obj.GetComponent("Creep");
			if(obj.networkView.viewID == idCreep) {
				
				creep.dano(attack);
				return;
			}
		}
		
	}
	
	[RPC]
	void initBullet(NetworkViewID idBullet, NetworkViewID idCreep, NetworkViewID idTower)
	{
		// A side 0 bullet is matched with a side 1 creep and a side 0 tower, and the reverse
		// below. init runs only when both are found; otherwise the bullet's Update does nothing.
		GameObject []bullets = GameObject.FindGameObjectsWithTag("Bullet0");
		foreach(GameObject bullet in bullets) {
			
			Bullet b = (Bullet) bullet.GetComponent("Bullet");
			
			if(bullet.networkView.viewID == idBullet) {
				
				GameObject []creeps = GameObject.FindGameObjectsWithTag("Creep1");
				GameObject []towers = GameObject.FindGameObjectsWithTag("Tower0");
				GameObject creep = null, tower = null;
				
				foreach (GameObject obj in creeps) {
					
					if(obj.networkView.viewID == idCreep) {
						creep = obj;
						break;
					}
				}
				
				foreach (GameObject obj in towers) {
					if(obj.networkView.viewID == idTower) {
						tower = obj;
						break;
					}
				}
				if(creep!=null && tower!=null)
						b.init(creep, tower);

				return;
			}
		}
		
		bullets = GameObject.FindGameObjectsWithTag("Bullet1");
		foreach(GameObject bullet in bullets) {
			
			Bullet b = (Bullet) bullet.GetComponent("Bullet");
			
			if(bullet.networkView.viewID == idBullet) {
				
				GameObject []creeps = GameObject.FindGameObjectsWithTag("Creep0");
				GameObject []towers = GameObject.FindGameObjectsWithTag("Tower1");
				GameObject creep = null, tower = null;
				
				foreach (GameObject obj in creeps) {
					
					if(obj.networkView.viewID == idCreep) {
						creep = obj;
						break;
					}
				}
				
				foreach (GameObject obj in towers) {
					if(obj.networkView.viewID == idTower) {
						tower = obj;
						break;
					}
				}
				if(creep!=null && tower!=null)
						b.init(creep, tower);

				break;
			}
		}	
	}

	[RPC]
	void walkCreep(NetworkViewID idCreep, Vector3 position, Quaternion rot)
	{
		// Copies the position and rotation that the server's Creep.Update sends each frame the
		// creep walks, since creeps move only on the server.
		GameObject []creeps = GameObject.FindGameObjectsWithTag("Creep0");
		foreach (GameObject creep in creeps) {
			
			if(creep.networkView.viewID == idCreep) {
				creep.transform.position = position;
				creep.transform.rotation = rot;
				return;
			}
		}
		
		creeps = GameObject.FindGameObjectsWithTag("Creep1");
		foreach (GameObject creep in creeps) {
			
			if(creep.networkView.viewID == idCreep) {
				creep.transform.position = position;
				creep.transform.rotation = rot;
				break;
			}
		}
		
	}

	[RPC]
	void danoMine(NetworkViewID idMine, float val, int player)
	{
		// val is the gold the mine actually gave up on the sending peer. It is credited to the
		// mining side, and the local mine copy is reduced by the same amount and removed once
		// empty, matching the sender.
		if(player >= 0 && player < Gold.Count)
			Gold[player] += val;
		GameObject []mines = GameObject.FindGameObjectsWithTag("Mine0");
		foreach (GameObject mi in mines) {
				
			Mine m = (Mine) mi.GetComponent("Mine");
			
			if(mi.networkView.viewID == idMine) {
				m.dano(val);
				if(m.Gold <= 0)
					Destroy(mi);
				return;
			}
		}
		
		mines = GameObject.FindGameObjectsWithTag("Mine1");
		foreach (GameObject mi in mines) {
				
			Mine m = (Mine) mi.GetComponent("Mine");
			
			if(mi.networkView.viewID == idMine) {
				m.dano(val);
				if(m.Gold <= 0)
					Destroy(mi);
				break;
			}
		}


	}
	
	
	[RPC]
	void slowCreep(NetworkViewID idCreep,float slow, float duration)
	{
		// Creep.slow caps the slow at the creep's velocity, so the speed it walks with never drops
		// below zero.
		GameObject []creeps = GameObject.FindGameObjectsWithTag("Creep0");
		foreach (GameObject cr in creeps) {
			
			Creep c = (Creep) cr.GetComponent("Creep");
			
			if(cr.networkView.viewID == idCreep) {
				c.slow(slow, duration);
				return;
			}

		}
		
		creeps = GameObject.FindGameObjectsWithTag("Creep1");
		foreach (GameObject cr in creeps) {
			
			Creep c = (Creep) cr.GetComponent("Creep");
			
			if(cr.networkView.viewID == idCreep) {
				c.slow(slow, duration);
				break;
			}

		}
		
	}
	
	[RPC]
	void killBase(NetworkViewID idBase) {
		// Checks the one object found for each base tag and skips a tag with no object.
		GameObject aux = GameObject.FindGameObjectWithTag("Base0");
		if(aux != null && aux.networkView.viewID == idBase) {
			Destroy(aux);
			return;
		}
		
		aux = GameObject.FindGameObjectWithTag("Base1");
		if(aux != null && aux.networkView.viewID == idBase) {
			Destroy(aux);
			return;
		}
		
	}
	
	[RPC]
	void danoBase(NetworkViewID idBase, float attack)
	{
		// Only lowers the copy's Life. Base.Update then destroys it at zero or below and sends
		// killBase.
		GameObject aux = GameObject.FindGameObjectWithTag("Base0");
		if(aux != null && aux.networkView.viewID == idBase) {
			Base b = (Base) aux.GetComponent("Base");
            b.dano(attack);
            return;
		}
		
		aux = GameObject.FindGameObjectWithTag("Base1");
		if(aux != null && aux.networkView.viewID == idBase) {
			Base b = (Base) aux.GetComponent("Base");
            b.dano(attack);
		}
	}

	void createBeziers()
	{
		// Every peer builds both curves from the same control points, so sample indices such as
		// 300, 600 and 800 mean the same places on both peers.
		GameObject bez1 = (GameObject) Instantiate (Beziers[0]);
		GameObject bez2 = (GameObject) Instantiate (Beziers[1]);		
		
		Bezier b1 = (Bezier) bez1.GetComponent("Bezier");
		Bezier b2 = (Bezier) bez2.GetComponent("Bezier");
		
		List<Vector3> v1 = new List<Vector3>();
		
		v1.Add (new Vector3(-141f, 1, -105f));
		v1.Add (new Vector3(-195f, 1, 117f));
		v1.Add (new Vector3(82f, 1, 144f));
		List<Vector3> v2 = new List<Vector3>();
		
		v2.Add (new Vector3(134f, 1, 112f));
		v2.Add (new Vector3(187f, 1, -134f));
		v2.Add (new Vector3(-89f, 1, -117f));
		
		// 1000 segments give 1001 points, which covers the fixed sample 800 and the 50-sample
		// square spacing.
		b1.init (v1 , 1000);
		b2.init (v2 , 1000);
	}
}
