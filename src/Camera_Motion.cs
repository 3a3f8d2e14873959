using UnityEngine;

public class Camera_Motion : MonoBehaviour
{
	//Variável que define o minimo que a câmera pode andar 
	public Vector2 MinPosition;
	
	//Variável que define o máximo que a câmera pode andar 
	public Vector2 MaxPosition;
	
	//Variável que define a velocidade da câmera
	public float Velocity;
	
	//Variável que define o zoom máximo in e out da câmera
	public int MaxZoom;
	
	//Variável que deve conter a altura de cada mina como referencia de zoom
	public float DeltaZoom;
	
	private int Zoom;
	
	void Start()
	{
		Zoom = 0;
	}

	// Update is called once per frame
	void Update ()
	{
		if(Input.GetAxis ("Mouse ScrollWheel") > 0 && Zoom < MaxZoom)
		{
			// A forward step lowers y by at most DeltaZoom, so this keeps the camera above a
			// height of 30.
			if(this.transform.position.y > DeltaZoom+30)
			{
				Zoom++;
				transform.Translate (Vector3.forward*DeltaZoom);
			}
		}
		
		// Zoom counts net steps and stays within -MaxZoom..MaxZoom. Zooming out has no height
		// check.
		if(Input.GetAxis ("Mouse ScrollWheel") < 0 && -Zoom < MaxZoom)
		{
			Zoom--;
			transform.Translate (Vector3.back*DeltaZoom);
		}
	
		float Ax = Input.GetAxis("Horizontal") * Time.deltaTime;
		float Az = Input.GetAxis("Vertical") * Time.deltaTime;
		
		// The up and right axes are flattened to the ground because the camera is pitched. They
		// are not renormalized, so pan speed depends on the pitch.
		Vector3 Wz = new Vector3(transform.up.x, 0, transform.up.z) * Az;
		Vector3 Wx = new Vector3(transform.right.x, 0, transform.right.z) * Ax;
		
		float x = transform.position.x + (Wz+Wx).x * Velocity;
		float z = transform.position.z + (Wz+Wx).z * Velocity;

		// MinPosition.y and MaxPosition.y bound world z.
		x = Mathf.Min(Mathf.Max(x, MinPosition.x),MaxPosition.x);
		z = Mathf.Min(Mathf.Max(z, MinPosition.y),MaxPosition.y);

		transform.position = new Vector3 (x, transform.position.y, z);
	}
}
