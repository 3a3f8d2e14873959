/*
 * Draws the local player's bottom-bar menu each GUI pass and turns clicks into calls on that
 * player's Player component and on the shared Connection_GUI data. OnGUI finds the local Player by
 * tag, shows gold and supply, then draws one row of buttons chosen by the player's state. Clicks
 * change that state, pick a tower or target mine, queue creeps, or buy creep upgrades. Start must
 * run first so that connection is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Bottom-bar menu for the local player; the state constants are the values Player.getState
/// returns, and Player.Start resets the state to DEFAULT.
/// </summary>
public class Game_GUI : MonoBehaviour {
	public const int DEFAULT = 0, TOWER = 1, TECH = 2, CREEP = 3, TARGET = 4;
	/// <summary>
	/// Each increment list is read with the same index as its cost list, so costLife and
	/// costVelocity need at least as many entries as upLife and upVelocity.
	/// </summary>
	public List<float> upLife, upVelocity;
	public List<int> costLife, costVelocity;
	/// <summary>
	/// The upgrade counters hold the next level to buy. The creep counters only label the buttons,
	/// and Clear resets them.
	/// </summary>
	private int cont_upLife, cont_upVelocity, cont_tank, cont_soldier;
	private Connection_GUI connection;
	
	// Use this for initialization
	void Start () {
		cont_upLife = 0;
		cont_upVelocity = 0;
		cont_tank = 0;
		cont_soldier = 0;
		GameObject conexao = GameObject.FindGameObjectWithTag("Connection_GUI");
		connection = (Connection_GUI)conexao.GetComponent ("Connection_GUI");
	}
	
	void OnGUI(){
		int player;
		// The server is player 0 and the client is player 1. This index picks both the Player tag
		// and the gold slot.
		if (Network.isServer)
			player = 0;
		else
			player = 1;
		GameObject go = GameObject.FindGameObjectWithTag ("Player" + player);
		Player p = (Player)go.GetComponent("Player");
		GUI.Box (new Rect(Screen.width-200, 0, 200f, 20f), "Gold: " + String.Format ("{0,-5} Supply: {1,-5}", (int)connection.Gold[player], (int)p.Supply));

		if(p.getState() == DEFAULT) {
			if (GUI.Button (new Rect (0,Screen.height-80,100f,80f),"Tower")) {
				p.setState(TOWER);
			} else if (GUI.Button (new Rect (100, Screen.height-80,100f,80f),"Tech")) {
				p.setState(TECH);
			} else if (GUI.Button (new Rect (200, Screen.height-80,100f,80f),"Creep")) {
				p.setState(CREEP);
			} else if (GUI.Button (new Rect (300, Screen.height-80,100f,80f),"Target")) {
				p.setState(TARGET);
			}
		} else if(p.getState() == TOWER) {
			if (GUI.Button (new Rect (0, Screen.height-80,100f,80f),"Crippling Tower")) {
				p.setCurrentTower(0);
			} else if (GUI.Button (new Rect (100, Screen.height-80,100f,80f),"Machine Gun")) {
				p.setCurrentTower(1);
			} else if (GUI.Button (new Rect (200, Screen.height-80,100f,80f),"Back")) {
				p.setState(DEFAULT);
			}
		} else if(p.getState() == TECH) {
			// The level bound is tested before the button is drawn, so the button disappears once
			// every level is bought. The gold test comes after the click, so a click without
			// enough gold changes nothing.
			if (cont_upVelocity < upVelocity.Count && GUI.Button (new Rect (0, Screen.height-80,100f,80f),"Light Weight(" + (cont_upVelocity + 1) + ")") && connection.Gold[player] >= costVelocity[cont_upVelocity]) {
				connection.Gold[player] -= costVelocity[cont_upVelocity];
				// The bonus goes to entries 0 and 1 alike, so both players' creeps get it.
				connection.CreepVelocity[0] += upVelocity[cont_upVelocity];
				connection.CreepVelocity[1] += upVelocity[cont_upVelocity];
				cont_upVelocity++;
			} else if(cont_upLife < upLife.Count && GUI.Button (new Rect (100, Screen.height-80,100f,80f),"Improve Armor(" + (cont_upLife + 1) + ")") && connection.Gold[player] >= costLife[cont_upLife]) {
				connection.Gold[player] -= costLife[cont_upLife];
				connection.CreepLife[0] += upLife[cont_upLife];
				connection.CreepLife[1] += upLife[cont_upLife];
				cont_upLife++;
			} else if (GUI.Button (new Rect (200, Screen.height-80,100f,80f),"Back")) {
				p.setState(DEFAULT);
			}
		} else if(p.getState() == CREEP) {
			if (GUI.Button (new Rect (0, Screen.height-80,100f,80f), "Tank(" + cont_tank + ")")) {
				// The label count rises only when addCreep accepts the creep, meaning enough
				// unused supply remained.
				if(p.addCreep(0))
					cont_tank++;
			} else if(GUI.Button (new Rect (100, Screen.height-80,100f,80f),"Soldier(" + cont_soldier + ")")) {
				if(p.addCreep(1))
					cont_soldier++;
			} else if (GUI.Button (new Rect (200, Screen.height-80,100f,80f),"Clear")) {
				cont_tank = 0;
				cont_soldier = 0;
				// This empties the queued wave directly. Player.clearCreep does the same thing.
				p.wave.Clear();
			} else if (GUI.Button (new Rect (300, Screen.height-80,100f,80f),"Back")) {
				p.setState(DEFAULT);
			}
		} else if(p.getState() == TARGET) {
			// These are the opponent's mines, the possible targets for this player's waves.
			GameObject[] pontos = GameObject.FindGameObjectsWithTag("Mine" + (1 - player));
			List<Mine> mine = new List<Mine>();
			List<int> pos = new List<int>();
			mine.Add(null); pos.Add(3);
			mine.Add(null); pos.Add(3);
			mine.Add(null); pos.Add(3);
			foreach(GameObject ponto in pontos) {
				Mine m = (Mine)ponto.GetComponent("Mine");
				// m.pos indexes the three-slot list, so it must be 0, 1 or 2.
				mine[m.pos] = m;	
			}
			// Maps each slot to its rank among the surviving mines, because throwsCreeps indexes
			// the mines, sorted by slot, with currentMine. Example: if only slots 0 and 2 remain,
			// pos becomes [0, 3, 1].
			int t = 0, i = 0;
			for( ; t < 3; t++) {
				if(mine[t] == null) {
					pos[t] = 3;
				}
				else {
					pos[t] = i;
					i++;
				}
			}
			if(mine[0] != null && GUI.Button (new Rect (0, Screen.height-80,100f,80f),"Mine 1")) {
				p.setCurrentMine(pos[0]);
			}else if(mine[1] != null && GUI.Button (new Rect (100, Screen.height-80,100f,80f),"Mine 2")) {
				p.setCurrentMine(pos[1]);
			}else if(mine[2] != null && GUI.Button (new Rect (200, Screen.height-80,100f,80f),"Mine 3")) {
				p.setCurrentMine(pos[2]);
			} else if (GUI.Button (new Rect (300, Screen.height-80,100f,80f),"Base")) {
				// Rank 3 is never below the number of surviving mines, which is at most three
				// here, so throwsCreeps sends the wave with no mine target.
				p.setCurrentMine(3);
			} else if (GUI.Button (new Rect (400, Screen.height-80,100f,80f),"Back")) {
				p.setState(DEFAULT);
			}
		}
	}
}
