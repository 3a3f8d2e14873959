/*
 * Deals Attack damage to the creep locally and repeats it on peers through the attackCreep RPC.
 */
using UnityEngine;

public class Tower_Attack : Tower {
	public float Attack;

	public override void Attack_Creep(GameObject creep) {
		Creep c = (Creep)creep.GetComponent("Creep");
		c.dano(Attack);
		connection.networkView.RPC("attackCreep", RPCMode.Others, creep.networkView.viewID, Attack);
	}
}
