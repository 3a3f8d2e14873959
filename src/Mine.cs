/*
 * Stores a mine's gold and slot. dano drains the gold and returns the amount actually removed.
 */
using UnityEngine;

public class Mine : MonoBehaviour {
	public float Gold;
	public int pos;
	private int player;
	
	public float dano(float value){
		if(Gold > value) {
			Gold -= value;
			return value;
		} else {
			float val = Mathf.Max(Gold, 0);
			Gold = -10;
			return val;
		}
	}
}
