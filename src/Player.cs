/*
 * Runs one side's economy and waves each frame. Update adds income from the player's own mines.
 * Every five seconds it raises supply and sends the queued wave at the opponent's mine chosen
 * through the GUI. A mouse release places the chosen tower on a nearby square. Game_GUI drives the
 * state, tower, mine and wave changes through the public setters and addCreep.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
	public float Supply;
	public List<GameObject> CreepsType, TowersType;
	public List<int> wave;
	private int currentMine, currentTower, currentCreep;
	private float timer;
	private List<bool> enabledTowers, enabledCreeps, enabledWays;
	private int state;
	private Connection_GUI connection;
	private int player;
	
	public void setCurrentMine (int val){
		currentMine = val;
	}
	public int getCurrentMine () {
		return currentMine;
	}
	public void setCurrentTower (int val){
		currentTower = val;
	}
	public int getCurrentCreep () {
		return currentCreep;
	}
	public void setCurrentCreep (int val){
		currentCreep = val;
	}
	public void setState (int state){
		this.state = state;
	}
	public int getState () {
		return state;
	}
	
	// Use this for initialization
	public void Start () {
		int ways = 3;
		// Only the first creep type and first tower type start enabled. There are three paths, and
		// all start enabled.
		this.state = Game_GUI.DEFAULT;
		this.currentMine = 0;
		this.timer = 0.0f;
		this.currentTower = -1;
		this.currentCreep = 0;
		enabledCreeps = new List<bool>();
		enabledCreeps.Add(true);
		for(int c = 1; c < CreepsType.Count; c++) {
			enabledCreeps.Add(false);
		}
		enabledTowers = new List<bool>();
		enabledTowers.Add(true);
		for(int t = 1; t < TowersType.Count; t++) {
			enabledTowers.Add(false);
		}
		wave = new List<int>();
		enabledWays = new List<bool>();
		for(int i = 0; i < ways; i++) {
			enabledWays.Add(true);
		}
		GameObject go = GameObject.FindGameObjectWithTag("Connection_GUI");
		connection = (Connection_GUI)go.GetComponent ("Connection_GUI");
		if(Network.isServer)
			player = 0;
		else
			player = 1;
	}

	public void addGold (float value) {
		connection.Gold[player] += value;
	}
	
	private Vector3 getPoint () {
		Ray ray = gameObject.camera.ScreenPointToRay(Input.mousePosition);
		Vector3 dir = ray.direction;
		// This intersects the mouse ray with the plane y = 0. For example, with the camera at y 20
		// and dir.y at -0.5, flo is 40.
		float flo = -gameObject.camera.transform.position.y/dir.y;
		return new Vector3(dir.x*flo+gameObject.camera.transform.position.x, 0.0f, dir.z*flo+gameObject.camera.transform.position.z);
	}
	
	public void buildTower () {
		Tower torre = (Tower)TowersType[currentTower].GetComponent("Tower");
		if(connection.Gold[player] >= torre.Cost) {
			Vector3 local = getPoint();
			GameObject[] squares = GameObject.FindGameObjectsWithTag("Square" + player);
			foreach (GameObject sq in squares){
				// The first square of this player within 7 units of the click is replaced. If none
				// is in range, currentTower stays set, so the next click tries again.
				if ((sq.transform.position - local).magnitude < 7) {
					Network.Instantiate(TowersType[currentTower],sq.transform.position,sq.transform.rotation,0);
					Network.Destroy(sq);
					connection.Gold[player] -= torre.Cost;
					// Resetting to -1 ends placement mode, because Update builds only while
					// currentTower is not -1.
					currentTower = -1;
					break;
				}
			}
		}
	}
	
	public void changeWaypoints (int value) {
	}
	
	private int countSupply() {
		int total = 0;
		foreach (int i in wave) {
			Creep aux = (Creep)CreepsType[i].GetComponent("Creep");
			total += aux.Supply;
		}
		return total;
	}
	public bool addCreep(int creepInd) {
		Creep creep = (Creep)CreepsType[creepInd].GetComponent("Creep");
		// Free supply is Supply minus what the queued wave already uses. With Supply 10, a wave
		// using 6 and a creep costing 4, the creep is added.
		if(Supply - countSupply() >= creep.Supply) {
			wave.Add(creepInd);
			return true;
		}
		else 
			return false;
	}
	public void clearCreep() {
		wave.Clear();
	}
	
	private void setGold() {
		GameObject[] minas = GameObject.FindGameObjectsWithTag("Mine"+player);
		// Base income is 30 per second, plus 10%, 20% or 30% of each own mine's gold by slot.
		// Multiplying by deltaTime spreads it over frames.
		float val = 30.0f;
		foreach(GameObject m in minas) {
			Mine mine = (Mine)m.GetComponent("Mine");
			if(mine.pos == 0)
				val += (0.1f*mine.Gold);
			if(mine.pos == 1)
				val += (0.2f*mine.Gold);
			if(mine.pos == 2)
				val += (0.3f*mine.Gold);
		}
		connection.Gold[player] += (val*Time.deltaTime);
	}
	
	public void throwsCreeps () {
		GameObject[] mines = GameObject.FindGameObjectsWithTag("Mine"+(1-player));
		// The mines are sorted by slot so that currentMine, a rank from Game_GUI, picks the same
		// mine as the button.
		System.Array.Sort(mines, (a, b) => ((Mine)a.GetComponent("Mine")).pos - ((Mine)b.GetComponent("Mine")).pos);
		GameObject toSend = GameObject.FindGameObjectWithTag("Bezier"+(1-player));
		Bezier bezier = (Bezier)toSend.GetComponent("Bezier");
		// currentMine is a rank in the mines array, sorted by slot; if that many mines no longer
		// exist, the wave goes with no mine target.
		if(currentMine < mines.Length) {
			foreach (int i in wave) {
				GameObject creep = (GameObject)Network.Instantiate(CreepsType[i], bezier.points[0], Quaternion.LookRotation(bezier.points[1] - bezier.points[0]), 0);
				Creep c = (Creep)creep.GetComponent("Creep");
				c.init(mines[currentMine], player, i);
				// Peers get the mine rank, owner, network view ID and creep type, so they can run
				// the same init.
				connection.networkView.RPC("initCreep", RPCMode.Others, currentMine, player, creep.networkView.viewID, i);
			}
		} else {
			foreach (int i in wave) {
				GameObject creep = (GameObject)Network.Instantiate(CreepsType[i], bezier.points[0], Quaternion.LookRotation(bezier.points[1] - bezier.points[0]), 0);
				Creep c = (Creep)creep.GetComponent("Creep");
				c.init(null, player, i);
				connection.networkView.RPC("initCreep", RPCMode.Others, currentMine, player, creep.networkView.viewID, i);
			}
		}
	}
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		setGold();
		if(timer > 5.0f) {
			// Supply grows by 5 each cycle. The wave is not cleared after sending, so the same
			// wave goes out again every five seconds.
			Supply += 5.0f;
			throwsCreeps();
			timer = 0.0f;
		}
		if(currentTower != -1 && Input.GetMouseButtonUp(0)){
			buildTower();
		}
	}
}
