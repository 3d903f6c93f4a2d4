// Stand-in for the Unity engine, which can't run here: objects, components and behaviours, as the game's scripts use them.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public virtual string name{get;set;}

		// Copies the object, its components and its children; references inside it then point to the copies
		public static Object Instantiate(Object original,Vector3 position,Quaternion rotation){
			Dictionary<object,object> copies=new Dictionary<object,object>();
			GameObject copy=Copy((GameObject)original,copies);
			copy.transform.position=position;
			copy.transform.rotation=rotation;
			foreach(object o in copies.Values){
				if(o is Transform || o is GameObject){
					continue;
				}
				for(System.Type t=o.GetType();t!=typeof(Component);t=t.BaseType){
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic|BindingFlags.DeclaredOnly)){
						object v=f.GetValue(o);
						if(v!=null && copies.ContainsKey(v)){
							f.SetValue(o,copies[v]);
						}else if(v is Object[] tab){
							tab=(Object[])tab.Clone();
							for(int i=0;i<tab.Length;i++){
								if(tab[i]!=null && copies.ContainsKey(tab[i])){
									tab[i]=(Object)copies[tab[i]];
								}
							}
							f.SetValue(o,tab);
						}
					}
				}
			}
			Engine.Awake(copy);
			return copy;
		}

		static GameObject Copy(GameObject original,Dictionary<object,object> copies){
			GameObject copy=new GameObject();
			copy.name=original.name;
			copy.activeSelf=original.activeSelf;
			copy.transform.position=original.transform.position;
			copy.transform.rotation=original.transform.rotation;
			copies[original]=copy;
			copies[original.transform]=copy.transform;
			foreach(Component c in original.components){
				if(!(c is Transform)){
					copies[c]=c.Copy(copy);
				}
			}
			foreach(Transform child in original.transform.children){
				Copy(child.gameObject,copies).transform.parent=copy.transform;
			}
			return copy;
		}

		// Goes at the end of the frame
		public static void Destroy(Object obj){
			Engine.destroyed.Add(obj);
		}
	}

	public class GameObject : Object {
		internal List<Component> components=new List<Component>();
		public Transform transform{get;}
		public bool activeSelf{get;internal set;}=true;
		public bool activeInHierarchy{get{return activeSelf && (transform.parent==null || transform.parent.gameObject.activeInHierarchy);}}
		public Collider collider{get{return GetComponent<Collider>();}}
		public AudioSource audio{get{return GetComponent<AudioSource>();}}
		public Animation animation{get{return GetComponent<Animation>();}}

		public GameObject(){
			transform=AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value){
			// Only sets the flag: activating an object here calls neither Awake nor OnEnable on
			// its behaviours. Unity calls both.
			activeSelf=value;
		}

		public T AddComponent<T>() where T : Component,new(){
			T c=new T();
			c.gameObject=this;
			components.Add(c);
			if(transform!=null){
				Engine.Awake(this);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component{
			foreach(Component c in components){
				if(c is T t){
					return t;
				}
			}
			return null;
		}

		public static GameObject Find(string name){
			foreach(GameObject g in Engine.objects){
				if(g.name==name && g.activeInHierarchy){
					return g;
				}
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject{get;internal set;}
		public Transform transform{get{return gameObject.transform;}}
		public Rigidbody rigidbody{get{return gameObject.GetComponent<Rigidbody>();}}
		public Animation animation{get{return gameObject.animation;}}
		public AudioSource audio{get{return gameObject.audio;}}
		public override string name{get{return gameObject.name;}set{gameObject.name=value;}}

		internal Component Copy(GameObject g){
			Component c=(Component)MemberwiseClone();
			c.gameObject=g;
			if(c is Behaviour b){
				b.awoken=b.started=false;
			}
			g.components.Add(c);
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled=true;
		internal bool awoken,started;
	}

	public class MonoBehaviour : Behaviour {
		public void InvokeRepeating(string methodName,float time,float repeatRate){
			Engine.repeats.Add(new Engine.Repeat{target=this,method=methodName,next=Time.time+time,rate=repeatRate});
		}

		public void CancelInvoke(){
			Engine.repeats.RemoveAll(r => r.target==this);
		}
	}

	// Keeps the world position and rotation; the parent only holds the object in a hierarchy
	public class Transform : Component {
		/// <summary>
		/// A plain field: writing it moves no child, unlike Unity, where children follow their
		/// parent.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation=Quaternion.identity;
		Transform parentTransform;
		internal List<Transform> children=new List<Transform>();
		public Vector3 forward{get{return rotation*Vector3.forward;}}

		public Transform parent{
			get{return parentTransform;}
			set{
				parentTransform?.children.Remove(this);
				parentTransform=value;
				value?.children.Add(this);
			}
		}

		public void Translate(Vector3 translation){
			position=position+rotation*translation;
		}

		public void Rotate(Vector3 axis,float angle){
			rotation=rotation*Quaternion.AngleAxis(angle,axis);
		}

		public void Rotate(Vector3 eulerAngles){
			rotation=rotation*Quaternion.Euler(eulerAngles);
		}
	}
}
