using UnityEngine;
using System.Collections.Generic;

// The start: builds the scene that the Unity editor holds (the Connection_GUI object, and the prefabs
// with their inspector values; art is a blank object), then runs the engine's frame loop.
public class Scene
{
	static GameObject Prefab(string name, string tag)
	{
		GameObject go = GameObject.Prefab(name);
		go.tag = tag;
		return go;
	}

	// A prefab that goes through Network.Instantiate.
	static GameObject Networked(string name, string tag)
	{
		GameObject go = Prefab(name, tag);
		go.AddComponent<NetworkView>();
		return go;
	}

	static GameObject Creep(string name, int player, int supply, float mineAtt, float attack, int threat)
	{
		GameObject go = Networked(name + player, "Creep" + player);
		Creep creep = go.AddComponent<Creep>();
		creep.Supply = supply;
		creep.MineAtt = mineAtt;
		creep.Attack = attack;
		creep.Threat = threat;
		creep.AttDelay = 1;
		creep.MineDelay = 1;
		return go;
	}

	static T Tower<T>(string name, int player, int cost, float attackSpeed, GameObject bullet) where T : Tower, new()
	{
		T tower = Networked(name + player, "Tower" + player).AddComponent<T>();
		tower.Cost = cost;
		tower.Range = 40;
		tower.AttackSpeed = attackSpeed;
		tower.Bullet = bullet;
		return tower;
	}

	static void Main()
	{
		GameObject go = new GameObject("Connection_GUI");
		go.tag = "Connection_GUI";
		go.AddComponent<NetworkView>();
		Connection_GUI connection = go.AddComponent<Connection_GUI>();
		connection.Luz = GameObject.Prefab("Luz");
		connection.Terrain = GameObject.Prefab("Terrain");
		connection.Game_GUI = GameObject.Prefab("Game_GUI");
		Game_GUI gui = connection.Game_GUI.AddComponent<Game_GUI>();
		gui.upLife = new List<float> { 20, 40 };
		gui.upVelocity = new List<float> { 3, 5 };
		gui.costLife = new List<int> { 50, 100 };
		gui.costVelocity = new List<int> { 50, 100 };
		connection.Players = new List<GameObject>();
		connection.Mines = new List<GameObject>();
		connection.Squares = new List<GameObject>();
		connection.Beziers = new List<GameObject>();
		connection.Bases = new List<GameObject>();
		connection.Gold = new List<float> { 200, 200 };
		connection.CreepVelocity = new List<float> { 20, 25 };
		connection.CreepLife = new List<float> { 60, 20 };

		for(int p = 0; p < 2; p++)
		{
			connection.Beziers.Add(Prefab("Bezier" + p, "Bezier" + p).AddComponent<Bezier>().gameObject);
			Mine mine = Networked("Mine" + p, "Mine" + p).AddComponent<Mine>();
			mine.Gold = 100;
			connection.Mines.Add(mine.gameObject);
			connection.Squares.Add(Networked("Square" + p, "Square" + p).AddComponent<Square>().gameObject);
			Base b = Networked("Base" + p, "Base" + p).AddComponent<Base>();
			b.Life = 50;
			connection.Bases.Add(b.gameObject);
			Bullet bullet = Networked("Bullet" + p, "Bullet" + p).AddComponent<Bullet>();
			bullet.Velocity = 30;

			GameObject player = Prefab("Player" + p, "Player" + p);
			player.AddComponent<Camera>();
			Player script = player.AddComponent<Player>();
			script.Supply = 10;
			script.CreepsType = new List<GameObject> { Creep("Tank", p, 5, 20, 10, 2), Creep("Soldier", p, 2, 10, 5, 1) };
			Tower_Slow slow = Tower<Tower_Slow>("Crippling Tower", p, 50, 1, bullet.gameObject);
			slow.Slow = 8;
			slow.Duration = 2;
			Tower_Attack gun = Tower<Tower_Attack>("Machine Gun", p, 100, 0.5f, bullet.gameObject);
			gun.Attack = 10;
			script.TowersType = new List<GameObject> { slow.gameObject, gun.gameObject };
			Camera_Motion motion = player.AddComponent<Camera_Motion>();
			motion.MinPosition = new Vector2(-250, -250);
			motion.MaxPosition = new Vector2(250, 250);
			// Units a second at full input.
			motion.Velocity = 60;
			motion.MaxZoom = 3;
			motion.DeltaZoom = 10;
			connection.Players.Add(player);
		}
		Application.Run();
	}
}
