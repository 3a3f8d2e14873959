/*
 * Slows the creep by Slow for Duration locally and repeats it on peers through the slowCreep RPC.
 */
using UnityEngine;

public class Tower_Slow : Tower {
	public float Slow, Duration;

	public override void Attack_Creep (GameObject creep) {
		Creep c = (Creep)creep.GetComponent("Creep");
		c.slow(Slow, Duration);
		connection.networkView.RPC("slowCreep", RPCMode.Others, creep.networkView.viewID, Slow, Duration);
	}
}
