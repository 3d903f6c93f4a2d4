// Stand-in for the Unity engine, which can't run here: time, screen, input, saved prefs, log, GUI, and the components that the scene holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class Time {
		public static float time{get;internal set;}
		public static float deltaTime{get{return Engine.step;}}
	}

	public static class Screen {
		public static int width{get{return 800;}}
		public static int height{get{return 480;}}
		public static bool fullScreen{get;set;}
	}

	public enum KeyCode {Q,D,Z,S,F,Space};

	// Its position has its origin at the bottom left of the screen
	public struct Touch {
		public Vector2 position{get;set;}
	}

	// The host sets the keys held and the touches for each frame
	public static class Input {
		public static HashSet<KeyCode> keys=new HashSet<KeyCode>();
		public static Touch[] touches{get;set;}=new Touch[0];
		public static int touchCount{get{return touches.Length;}}

		public static bool GetKey(KeyCode key){
			return keys.Contains(key);
		}
	}

	// Kept in a plain file, a key=value line each, so a new launch reads what the last one saved
	public static class PlayerPrefs {
		public const string file="prefs.txt";
		internal static Dictionary<string,int> prefs;

		static Dictionary<string,int> Prefs(){
			if(prefs==null){
				prefs=new Dictionary<string,int>();
				if(File.Exists(file)){
					foreach(string line in File.ReadAllLines(file)){
						int i=line.LastIndexOf('=');
						prefs[line.Substring(0,i)]=int.Parse(line.Substring(i+1));
					}
				}
			}
			return prefs;
		}

		public static int GetInt(string key){
			Prefs().TryGetValue(key,out int value);
			return value;
		}

		public static void SetInt(string key,int value){
			Prefs()[key]=value;
			File.WriteAllLines(file,prefs.Select(p => p.Key+"="+p.Value));
		}
	}

	public static class Debug {
		public static void Log(object message){
			Console.WriteLine(message);
		}
	}

	public static class Application {
		public static void Quit(){
			Engine.quit=true;
		}
	}

	// Records each call of the OnGUI pass as a line: kind, rect, then its text, texture or style name
	public static class GUI {
		public static List<string> calls=new List<string>();
		public static Vector2? click;// a click that the host set, for the first button that holds it

		internal static void Draw(string kind,Rect position,string text,Texture image,GUIStyle style){
			calls.Add(kind+" "+position+" "+(text!="" ? text.Replace('\n',' ') : image!=null ? image.name : style?.name));
		}

		static bool Clicked(Rect position){
			if(click.HasValue && position.Contains(click.Value)){
				click=null;
				return true;
			}
			return false;
		}

		public static void Label(Rect position,string text){
			Draw("Label",position,text,null,null);
		}

		public static void Label(Rect position,string text,GUIStyle style){
			Draw("Label",position,text,null,style);
		}

		public static bool Button(Rect position,string text){
			return Button(position,text,null);
		}

		public static bool Button(Rect position,string text,GUIStyle style){
			Draw("Button",position,text,null,style);
			return Clicked(position);
		}

		public static bool Button(Rect position,Texture image,GUIStyle style){
			Draw("Button",position,"",image,style);
			return Clicked(position);
		}

		public static void DrawTexture(Rect position,Texture image){
			Draw("DrawTexture",position,"",image,null);
		}
	}

	public static class Graphics {
		public static void DrawTexture(Rect screenRect,Texture texture){
			GUI.Draw("Graphics.DrawTexture",screenRect,"",texture,null);
		}
	}

	public class GUIStyle {
		public string name;
		public int fontSize;
	}

	public class Texture : Object {}

	// A blank placeholder with a name
	public class Texture2D : Texture {}

	public class GUITexture : Behaviour {
		public Texture texture;
	}

	public class Camera : Behaviour {}

	public class AudioClip : Object {}

	// Plays a sound by writing its name on standard output
	public class AudioSource : Behaviour {
		public bool isPlaying{get;private set;}

		public void Play(){
			isPlaying=true;
			Console.WriteLine("sound: "+name);
		}

		public void Stop(){
			isPlaying=false;
		}

		public void PlayOneShot(AudioClip clip){
			isPlaying=true;
			Console.WriteLine("sound: "+clip.name);
		}
	}

	public class Animation : Behaviour {
		public bool isPlaying{get;private set;}

		public void Play(){
			isPlaying=true;
		}

		public void Stop(){
			isPlaying=false;
		}
	}

	public enum ForceMode {Impulse};

	// Of mass 1: an impulse adds to its velocity
	public class Rigidbody : Component {
		public Vector3 velocity;
		internal bool sleeping;

		public bool IsSleeping(){
			return sleeping;
		}

		public void AddForce(Vector3 force,ForceMode mode){
			velocity=velocity+force;
			sleeping=false;
		}
	}

	public class Collider : Component {
		public bool isTrigger;
	}
}
