// Stand-in for the Unity engine: legacy networking between two peers over TCP. The server is player 0,
// the client player 1. No state is synchronized: only RPCs, Network.Instantiate and Network.Destroy.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
	public enum NetworkPeerType { Disconnected, Server, Client }

	public enum RPCMode { Server, Others, All }

	public record struct NetworkViewID(int id);

	public record NetworkPlayer(string ipAddress, int port);

	public class NetworkView : Component
	{
		public NetworkViewID viewID;
		internal int owner;
		public bool isMine => owner == Network.me;

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode != RPCMode.Server || !Network.isServer)
				Network.Send(viewID.id, name, args);
			if (mode == RPCMode.All || Network.isServer && mode == RPCMode.Server)
				Application.Call(gameObject, name, args);
		}

		public void SetScope(NetworkPlayer player, bool relevant)
		{
		}
	}

	public static class Network
	{
		public static int minimumAllocatableViewIDs;
		public static NetworkPeerType peerType;
		public static NetworkPlayer player;
		public static bool isServer => peerType == NetworkPeerType.Server;
		internal static int me => isServer ? 0 : 1;
		// Filled by the reading threads, handled at the start of a frame.
		internal static ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		static TcpListener listener;
		static TcpClient peer;
		static BinaryWriter writer;
		static int views;

		public static void InitializeServer(int connections, int port, bool useNat)
		{
			TcpListener l = new TcpListener(IPAddress.Any, port);
			try { l.Start(); }
			catch (SocketException e) { Console.WriteLine("Failed to start the server: " + e.Message); return; }
			listener = l;
			peerType = NetworkPeerType.Server;
			player = new NetworkPlayer(IPAddress.Loopback.ToString(), port);
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient c = l.AcceptTcpClient();
						inbox.Enqueue(() =>
						{
							if (listener != l || peer != null) { c.Close(); return; }
							Attach(c);
							IPEndPoint e = (IPEndPoint) c.Client.RemoteEndPoint;
							Application.Broadcast("OnPlayerConnected", new NetworkPlayer(e.Address.ToString(), e.Port));
						});
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public static void Connect(string host, int port)
		{
			try
			{
				TcpClient c = new TcpClient(host, port);
				Attach(c);
				peerType = NetworkPeerType.Client;
				IPEndPoint e = (IPEndPoint) c.Client.LocalEndPoint;
				player = new NetworkPlayer(e.Address.MapToIPv4().ToString(), e.Port);
				inbox.Enqueue(() => Application.Broadcast("OnConnectedToServer"));
			}
			catch (SocketException e) { Console.WriteLine("Failed to connect: " + e.Message); }
		}

		public static void Disconnect(int timeout)
		{
			Flush();
			Drop();
			listener?.Stop();
			listener = null;
			peerType = NetworkPeerType.Disconnected;
		}

		static void Attach(TcpClient c)
		{
			peer = c;
			writer = new BinaryWriter(new BufferedStream(c.GetStream()));
			BinaryReader r = new BinaryReader(c.GetStream());
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						int view = r.ReadInt32();
						string name = r.ReadString();
						object[] args = new object[r.ReadByte()];
						for (int i = 0; i < args.Length; i++)
							args[i] = Read(r);
						inbox.Enqueue(() => Receive(view, name, args));
					}
				}
				catch (Exception) { inbox.Enqueue(() => { if (peer == c) Drop(); }); }
			}) { IsBackground = true }.Start();
		}

		// The server goes on listening when its client leaves; a client is disconnected.
		static void Drop()
		{
			peer?.Close();
			peer = null;
			writer = null;
			if (!isServer)
				peerType = NetworkPeerType.Disconnected;
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			int id = 1000 + 2 * ++views + me;
			Send(id, "Instantiate", new object[] { prefab.name, position, rotation });
			return Spawn(prefab.name, id, me, position, rotation);
		}

		static GameObject Spawn(string prefab, int id, int owner, Vector3 position, Quaternion rotation)
		{
			GameObject go = (GameObject) Object.Instantiate(GameObject.prefabs[prefab], position, rotation);
			go.networkView.viewID = new NetworkViewID(id);
			go.networkView.owner = owner;
			return go;
		}

		public static void Destroy(GameObject go)
		{
			Send(go.networkView.viewID.id, "Destroy", new object[0]);
			Object.Destroy(go);
		}

		static void Receive(int view, string name, object[] args)
		{
			if (name == "Instantiate")
			{
				Spawn((string) args[0], view, 1 - me, (Vector3) args[1], (Quaternion) args[2]);
				return;
			}
			GameObject go = GameObject.scene.Find(g => g.networkView?.viewID.id == view);
			if (go is null)
				Console.WriteLine("No network view " + view + " for " + name);
			else if (name == "Destroy")
				Object.Destroy(go);
			else
				Application.Call(go, name, args);
		}

		internal static void Send(int view, string name, object[] args)
		{
			if (writer == null)
				return;
			writer.Write(view);
			writer.Write(name);
			writer.Write((byte) args.Length);
			foreach (object a in args)
				Write(a);
		}

		internal static void Flush()
		{
			try { writer?.Flush(); }
			catch (IOException) { }
		}

		static void Write(object a)
		{
			switch (a)
			{
				case int i: writer.Write((byte) 0); writer.Write(i); break;
				case float f: writer.Write((byte) 1); writer.Write(f); break;
				case Vector3 v: writer.Write((byte) 2); writer.Write(v.x); writer.Write(v.y); writer.Write(v.z); break;
				case Quaternion q: writer.Write((byte) 3); writer.Write(q.x); writer.Write(q.y); writer.Write(q.z); writer.Write(q.w); break;
				case NetworkViewID n: writer.Write((byte) 4); writer.Write(n.id); break;
				default: writer.Write((byte) 5); writer.Write((string) a); break;
			}
		}

		static object Read(BinaryReader r) => r.ReadByte() switch
		{
			0 => r.ReadInt32(),
			1 => r.ReadSingle(),
			2 => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()),
			3 => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()),
			4 => new NetworkViewID(r.ReadInt32()),
			_ => (object) r.ReadString()
		};
	}
}
