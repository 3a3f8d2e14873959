/*
 * Keeps track of a base's remaining Life, which dano lowers. Once Life reaches zero or below,
 * Update destroys the base and asks the other peers to remove their copy through killBase.
 */
using UnityEngine;

public class Base : MonoBehaviour
{
    public float Life;
    public Connection_GUI connection;
    
    public void dano(float value)
    {
        Life -= value;
    }
    
    void Start()
    {
        GameObject obj = GameObject.FindGameObjectWithTag("Connection_GUI");
        connection = (Connection_GUI) obj.GetComponent("Connection_GUI");
    }
    
    void Update ()
    {
        if(Life <= 0)
        {
            Destroy(this.gameObject);
            connection.networkView.RPC("killBase",RPCMode.Others,this.networkView.viewID);
        }
    }
}
