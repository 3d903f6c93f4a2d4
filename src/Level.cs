/*
 * Spawns a run's collectibles at random points in a 40 by 13 area at height 4.4, all parented to
 * one container that Game.Clear destroys by name. Each count is an inspector base count times an
 * upgrade coefficient, and fuel appears only when the boost upgrade is owned. Also holds the point
 * table that Player uses when picking items up.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level : MonoBehaviour {
	public GameObject boule,batterie,essence,bouleMagique;
	public int nbBoules,nbBatterie,nbEssence;
	private GameObject conteneur;
	public static Level instance;
	/// <summary>
	/// Holds only the Poussiere entry, worth 10.
	/// </summary>
	public Dictionary<string,int> dicoPoints;
	private float xMax=40f;
	private float zMax=13f;
		
	void Start () {
		instance=this;	
		initDico();
	}
	
	void initDico(){
		dicoPoints= new Dictionary<string, int>();
		dicoPoints.Add("Poussiere",10);
	}
	
	public void GenererItems(){
		conteneur= new GameObject();
		conteneur.name= "conteneur";
		GenererBoules();
		GenererBatteries();
		GenererEssences();
	}
	
	public void GenererBoules(){
		// Runs while i is at most coeff times base, so the count is that product rounded down;
		// coeff 1.3 with 10 base gives 13.
		for(int i=1;i<=Game.instance.upgradeTab[3].coeff*nbBoules;i++){
			float x=Random.Range(0,xMax);
			float z=Random.Range(0,zMax);
			GameObject newObj= Instantiate(boule,new Vector3(x,4.4f,z),Quaternion.identity) as GameObject;
			// Stands the model up with -90 on X and gives it a random yaw.
			newObj.transform.Rotate(new Vector3(-90f,Random.Range(0f,360f),0));
			newObj.name=boule.name;
			newObj.transform.parent= conteneur.transform;
		}
	}
	
	public void GenererBatteries(){
		for(int i=1;i<=Game.instance.upgradeTab[2].coeff*nbBatterie;i++){
			float x=Random.Range(0,xMax);
			float z=Random.Range(0,zMax);
			GameObject newObj= Instantiate(batterie,new Vector3(x,4.4f,z),Quaternion.identity) as GameObject;
			newObj.name=batterie.name;
			newObj.transform.parent= conteneur.transform;
		}
	}
	
	public void GenererEssences(){
		// Calls Player.TestBoost, so the player must already exist.
		if(Player.instance.TestBoost()){
			for(int i=1;i<=Game.instance.upgradeTab[1].coeff*nbEssence;i++){
				float x=Random.Range(0,xMax);
				float z=Random.Range(0,zMax);
				GameObject newObj= Instantiate(essence,new Vector3(x,4.4f,z),Quaternion.identity) as GameObject;
				newObj.name=essence.name;
				newObj.transform.parent= conteneur.transform;
			}
		}
	}
	
	public void GenererBouleMagique(){
		// A fixed position; the container must already exist from GenererItems.
		GameObject newObj= Instantiate(bouleMagique,new Vector3(29.62135f,3.862522f,10.87984f),Quaternion.identity) as GameObject;
		newObj.name=bouleMagique.name;
		newObj.transform.parent= conteneur.transform;
	}
}
