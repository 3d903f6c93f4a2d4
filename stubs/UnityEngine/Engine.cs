// Stand-in for the Unity engine, which can't run here: the frame loop that the host runs over the scene's objects.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public const float step=0.02f;
		const float gravity=9.81f;
		const float contact=1.5f;// distance at which a body touches a trigger
		public static List<GameObject> objects=new List<GameObject>();
		public static bool quit;
		internal static List<Object> destroyed=new List<Object>();
		internal static List<Repeat> repeats=new List<Repeat>();
		static HashSet<(GameObject,GameObject)> contacts=new HashSet<(GameObject,GameObject)>();
		static Dictionary<(System.Type,string),MethodInfo> methods=new Dictionary<(System.Type,string),MethodInfo>();
		static int frame;

		internal class Repeat {
			public MonoBehaviour target;
			public string method;
			public float next,rate;
		}

		// Empties the scene for a new one
		public static void Reset(){
			objects.Clear();
			destroyed.Clear();
			repeats.Clear();
			contacts.Clear();
			frame=0;
			Time.time=0;
			quit=false;
			PlayerPrefs.prefs=null;
			GUI.click=null;
			GUI.calls.Clear();
			Input.keys.Clear();
			Input.touches=new Touch[0];
		}

		public static void Frame(){
			frame++;
			// Time advances a fixed 0.02 s per frame and FixedUpdate runs exactly once per frame.
			// In Unity, frame time varies and FixedUpdate may run zero or several times in a
			// frame.
			Time.time=frame*step;
			foreach(Behaviour b in Behaviours()){
				if(!b.started && b.enabled){
					b.started=true;
					Send(b,"Start");
				}
			}
			SendAll("FixedUpdate");
			Physics();
			SendAll("Update");
			foreach(Repeat r in repeats.ToArray()){
				while(repeats.Contains(r) && r.next<=Time.time+step/2){
					r.next+=r.rate;
					Send(r.target,r.method);
				}
			}
			GUI.calls.Clear();
			SendAll("OnGUI");
			GUI.click=null;
			foreach(Object o in destroyed){
				if(o is GameObject g){
					Remove(g);
				}else if(o is Component c){
					c.gameObject.components.Remove(c);
				}
			}
			destroyed.Clear();
		}

		static void Remove(GameObject g){
			objects.Remove(g);
			g.transform.parent=null;
			foreach(Transform t in g.transform.children.ToArray()){
				Remove(t.gameObject);
			}
		}

		// Awake of each behaviour of an active object and its children, when they join the running scene
		internal static void Awake(GameObject g){
			if(!g.activeInHierarchy){
				return;
			}
			foreach(Component c in g.components.ToArray()){
				if(c is Behaviour b && !b.awoken){
					b.awoken=true;
					Send(b,"Awake");
				}
			}
			foreach(Transform t in g.transform.children.ToArray()){
				Awake(t.gameObject);
			}
		}

		static List<Behaviour> Behaviours(){
			List<Behaviour> list=new List<Behaviour>();
			foreach(GameObject g in objects){
				if(g.activeInHierarchy){
					foreach(Component c in g.components){
						if(c is Behaviour b){
							list.Add(b);
						}
					}
				}
			}
			return list;
		}

		static void SendAll(string message){
			foreach(Behaviour b in Behaviours()){
				Send(b,message);
			}
		}

		static void Send(Behaviour b,string message,params object[] args){
			if(!b.enabled || !b.gameObject.activeInHierarchy){
				return;
			}
			if(!methods.TryGetValue((b.GetType(),message),out MethodInfo m)){
				m=b.GetType().GetMethod(message,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic);
				methods[(b.GetType(),message)]=m;
			}
			m?.Invoke(b,BindingFlags.DoNotWrapExceptions,null,args,null);
		}

		// Gravity down to the ground plane y=0, where a body stops and then sleeps; then the trigger contacts
		static void Physics(){
			List<GameObject> active=objects.FindAll(g => g.activeInHierarchy);
			foreach(GameObject g in active){
				Rigidbody body=g.GetComponent<Rigidbody>();
				if(body==null || body.sleeping){
					continue;
				}
				Vector3 p=g.transform.position;
				if(p.y<=0 && body.velocity.x==0 && body.velocity.y==0 && body.velocity.z==0){
					body.sleeping=true;
					continue;
				}
				body.velocity.y-=gravity*step;
				p=p+body.velocity*step;
				if(p.y<=0){
					p.y=0;
					body.velocity=new Vector3(0,0,0);
				}
				g.transform.position=p;
			}
			HashSet<(GameObject,GameObject)> now=new HashSet<(GameObject,GameObject)>();
			foreach(GameObject a in active){
				if(a.GetComponent<Rigidbody>()==null || a.collider==null){
					continue;
				}
				foreach(GameObject b in active){
					// Contact is only a distance below 1.5 between positions, whatever the
					// colliders' shapes, and only a body with a Rigidbody against a trigger
					// counts. Unity tests the collider volumes.
					if(b!=a && b.collider!=null && b.collider.isTrigger && Vector3.Distance(a.transform.position,b.transform.position)<contact){
						now.Add((a,b));
						if(!contacts.Contains((a,b))){
							SendTo(a,b.collider);
							SendTo(b,a.collider);
						}
					}
				}
			}
			contacts=now;
		}

		static void SendTo(GameObject g,Collider other){
			foreach(Component c in g.components.ToArray()){
				if(c is Behaviour b){
					Send(b,"OnTriggerEnter",other);
				}
			}
		}
	}
}
