/*
 * Handles harvesting and worker checkout for one tree. Harvesting shrinks the tree to startScale
 * and re-enables Tree_Growth, whose OnEnable restarts growth; the tree registers again once it
 * grows large enough.
 */
using UnityEngine;
using System.Collections;

public class TreeScript : Photon.MonoBehaviour {

	Tree_List treeListScript;
	Tree_Growth treeGrowScript;

	public int lumberAmount;
	public bool myTree;
	public bool registered;
	public bool checkedOut;

	public float startScale = 0.05f;

	public WaitForSeconds checkOutTime = new WaitForSeconds(60);

	void Start(){
		if(GameObject.Find("TreeManager")){
			treeListScript = GameObject.Find("TreeManager").GetComponent<Tree_List>();
		}


		treeGrowScript = gameObject.GetComponent<Tree_Growth>();
		if(PhotonNetwork.connected){
			// When online, only the master client counts the tree as its own.
			myTree = PhotonNetwork.isMasterClient;
		}
	}

	public void HarvestTree(){

		if(PhotonNetwork.connected){
			// The RPC is buffered and sent to all clients, so players who join later also see the
			// reset tree.
			GetComponent<PhotonView>().RPC("ResizeTree",PhotonTargets.AllBufferedViaServer);

		}else{
			treeListScript.treeList.Remove(gameObject);
			transform.localScale = Vector3.one * startScale;
			treeGrowScript.scale = startScale;
			treeGrowScript.enabled = true;
			treeGrowScript.registered = false;
		}

	}

	void AddTree(){
		treeListScript.AddTree(gameObject);
	}

	/// <summary>
	/// Gives one worker access at a time. The first successful call blocks others for 60 seconds;
	/// registered is refreshed each growth tick.
	/// </summary>
	public bool CheckOutTree(){
		//DETERMINE IF A PERSON CAN WORK ON THIS TREE
		if(registered && !checkedOut){
			StartCoroutine(CheckOutTimer());
			return true;
		}
		return false;
	}
	IEnumerator CheckOutTimer(){
		checkedOut = true;
		yield return checkOutTime;
		checkedOut = false;
	}
		

	//Change tree back to small. This will make more trees grow.
	[PunRPC]
	void ResizeTree(){
		// The growth script is looked up again in case the RPC arrives before Start has run.
		if(treeGrowScript == null){
			treeGrowScript = GetComponent<Tree_Growth>();
		} 
		transform.localScale = Vector3.one * startScale;
		treeGrowScript.scale = startScale;
		treeGrowScript.enabled = true;
		treeGrowScript.scale = startScale;
		treeGrowScript.StaticTreeON(false);
		treeListScript.treeList.Remove(gameObject);
		// Clearing registered lets growth add the tree to Tree_List again at scale 0.75.
		treeGrowScript.registered = false;
	}

}
