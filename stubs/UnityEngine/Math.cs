// Stand-in for the Unity engine, which can't run here: vectors, rotations, rectangles and random numbers.
using System;
using System.Globalization;

namespace UnityEngine {
	public struct Vector3 {
		public float x,y,z;
		public static Vector3 up{get{return new Vector3(0,1,0);}}
		public static Vector3 forward{get{return new Vector3(0,0,1);}}
		public static Vector3 back{get{return new Vector3(0,0,-1);}}

		public Vector3(float x,float y,float z){
			this.x=x;
			this.y=y;
			this.z=z;
		}

		public static Vector3 operator +(Vector3 a,Vector3 b){return new Vector3(a.x+b.x,a.y+b.y,a.z+b.z);}
		public static Vector3 operator -(Vector3 a){return new Vector3(-a.x,-a.y,-a.z);}
		public static Vector3 operator *(Vector3 a,float d){return new Vector3(a.x*d,a.y*d,a.z*d);}
		public static Vector3 operator *(float d,Vector3 a){return a*d;}

		public static Vector3 Cross(Vector3 a,Vector3 b){
			return new Vector3(a.y*b.z-a.z*b.y,a.z*b.x-a.x*b.z,a.x*b.y-a.y*b.x);
		}

		public static float Distance(Vector3 a,Vector3 b){
			return MathF.Sqrt((a.x-b.x)*(a.x-b.x)+(a.y-b.y)*(a.y-b.y)+(a.z-b.z)*(a.z-b.z));
		}

		public override string ToString(){
			return string.Format(CultureInfo.InvariantCulture,"({0:F1}, {1:F1}, {2:F1})",x,y,z);
		}
	}

	public struct Vector2 {
		public float x,y;

		public Vector2(float x,float y){
			this.x=x;
			this.y=y;
		}
	}

	public struct Quaternion {
		public float x,y,z,w;
		public static Quaternion identity{get{return new Quaternion(0,0,0,1);}}

		public Quaternion(float x,float y,float z,float w){
			this.x=x;
			this.y=y;
			this.z=z;
			this.w=w;
		}

		public static Quaternion AngleAxis(float angle,Vector3 axis){
			float half=angle*MathF.PI/360f;
			float s=MathF.Sin(half)/MathF.Sqrt(axis.x*axis.x+axis.y*axis.y+axis.z*axis.z);
			return new Quaternion(axis.x*s,axis.y*s,axis.z*s,MathF.Cos(half));
		}

		// Turns about z, then x, then y
		public static Quaternion Euler(Vector3 euler){
			return AngleAxis(euler.y,Vector3.up)*AngleAxis(euler.x,new Vector3(1,0,0))*AngleAxis(euler.z,Vector3.forward);
		}

		public static Quaternion operator *(Quaternion a,Quaternion b){
			return new Quaternion(a.w*b.x+a.x*b.w+a.y*b.z-a.z*b.y,
			                      a.w*b.y-a.x*b.z+a.y*b.w+a.z*b.x,
			                      a.w*b.z+a.x*b.y-a.y*b.x+a.z*b.w,
			                      a.w*b.w-a.x*b.x-a.y*b.y-a.z*b.z);
		}

		public static Vector3 operator *(Quaternion q,Vector3 v){
			Vector3 u=new Vector3(q.x,q.y,q.z);
			Vector3 t=2f*Vector3.Cross(u,v);
			return v+q.w*t+Vector3.Cross(u,t);
		}
	}

	public struct Rect {
		public float x,y,width,height;

		public Rect(float x,float y,float width,float height){
			this.x=x;
			this.y=y;
			this.width=width;
			this.height=height;
		}

		public bool Contains(Vector2 point){
			return point.x>=x && point.x<x+width && point.y>=y && point.y<y+height;
		}

		public override string ToString(){
			// Prints bare numbers such as (310,260,200,50). Unity labels each value with its name
			// and gives two decimals.
			return string.Format(CultureInfo.InvariantCulture,"({0},{1},{2},{3})",x,y,width,height);
		}
	}

	public static class Mathf {
		public static float Pow(float f,float p){
			return MathF.Pow(f,p);
		}
	}

	public static class Random {
		static System.Random random=new System.Random();

		public static float Range(float min,float max){
			// Never returns max itself, unlike Unity's float Range, whose max is inclusive.
			return min+(float)random.NextDouble()*(max-min);
		}
	}
}
