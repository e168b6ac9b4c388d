/*
 * After a one-second delay, attaches one randomly chosen effect prefab to a random child of the
 * node six levels down the first-child chain. Nothing is added if that child is named
 * Idle_head(Clone). m_containerFX needs at least one prefab.
 */
using UnityEngine;
using System.Collections;

public class FxManager : MonoBehaviour {

	private GameObject root;
	public GameObject[] m_containerFX = new GameObject[0];
	
	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds (1.0f);
		InstantiateFx();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void InstantiateFx(){
		root = transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;

		int i = Random.Range(0,root.transform.childCount);
		int j = Random.Range(0,m_containerFX.Length);
		if(root.transform.GetChild(i).gameObject.name != "Idle_head(Clone)"){
			GameObject fx = Instantiate(m_containerFX[j]) as GameObject;
			fx.transform.parent = root.transform.GetChild(i).gameObject.transform;
			fx.transform.localPosition = new Vector3(0.0f,0.0f,-0.25f);
			fx.transform.localRotation = Quaternion.identity;
		}
	}
}
