/*
 * Records canasta's position once in Start, so later moves of canasta are not followed. startGame
 * and cameraMove turn this object to face that stored point, and startGame also initializes iTween
 * here and sets b_game.
 */
using UnityEngine;

[System.Serializable]
public class camera : MonoBehaviour {
	private Vector3 canasta_pos;
	public GameObject canasta;
	private bool b_game;
	public virtual void Start () {
		this.b_game=false;
		this.canasta_pos=this.canasta.transform.position;
	}
	public virtual void startGame () {
		this.transform.LookAt(this.canasta_pos);
		iTween.Init(this.gameObject);
		this.b_game=true;
	}
	// Update is called once per frame
	public virtual void Update () {
		if(this.b_game)
		{
		}
		
	}
	public virtual void cameraMove () {
		this.transform.LookAt(this.canasta_pos);
	}
}
