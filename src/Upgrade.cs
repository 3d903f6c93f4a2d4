/*
 * One upgrade's data: a price and icon per level, plus the current level and the spawn coefficient
 * that Game sets.
 */
using UnityEngine;

public class Upgrade : MonoBehaviour {
	public string nom;
	public enum STATES {TEMPS_TUNE,SPAWN_PILE,SPAWN_ESSENCE,SPAWN_POUSSIERE,BOOST,FLY,SPEED};
	public STATES state;
	public Texture2D[] etatUpgrade;
	public int[] prixUpgrade;
	public int niveauUpgrade;
	public float coeff;
}
