using UnityEngine;
using System.Collections;


public class Tree_Growth : Photon.MonoBehaviour {
	
	/// <summary>
	/// public vars
	/// </summary>
	public float growthRate = 1f;
	public float growthThreshold = 85f;
	public float scale;
	public int minLumber = 1;
	public int maxLumber = 3;
	TreeScript treeScript;
	public bool registered;
	bool midSized;
	public bool myTree;

	public GameObject growingPrefab;
	public GameObject staticPrefab;
	public TreeInfo treeInfo;

	/// <summary>
	/// One cached wait is shared by every growth step to avoid allocating a new one each time.
	/// </summary>
	WaitForSeconds wait = new WaitForSeconds(.2f);

	void Start(){
		growingPrefab.SetActive(false);
		staticPrefab.SetActive(true);
		treeScript = gameObject.GetComponent<TreeScript>();
	}

	void OnEnable(){
		if(treeScript == null){
			treeScript = gameObject.GetComponent<TreeScript>();
		}
		// Growth restarts whenever the component is re-enabled, which is how a harvested tree
		// starts growing again.
		StartCoroutine("GrowingTrees");
	}
	void OnDisable(){
		StopAllCoroutines();
	}

	/// <summary>
	/// GrowingTrees() grows the tree by growthRate and determines if the tree is ready to harvest based on tree scale.
	/// lumberAmount is the amount of lumber that the tree holds, picked between minLumber and maxLumber.
	/// registered is a bool which tells that this tree was added to Tree_List.cs and is ready to be harvested.
	/// scale is the overall vec3 scale of the tree. Once it is fully grown the static model is shown and growing stops.
	/// </summary>
	/// <returns>The trees.</returns>
	IEnumerator  GrowingTrees(){
		// Anything above 0.99 snaps to full size. The step then disables this component, which
		// stops its coroutines through OnDisable.
		if(transform.localScale.x > .99f){
			transform.localScale = Vector3.one;
			treeScript.lumberAmount = Mathf.RoundToInt(Random.Range (maxLumber-1, maxLumber)); //this gets different amounts of lumber for each tree.

			if(!registered){
				//register the tree with Tree_List.cs
				treeInfo = GameObject.Find("TreeManager").GetComponent<Tree_List>().AddTree(gameObject);
				registered = true;

			}

			StaticTreeON(true);
			enabled = false;
		}
		else{
			if(staticPrefab != null && staticPrefab.GetActive()){
				StaticTreeON(false);
			}
			// With growthRate 1, each 0.2 s step adds 0.0001. Going from 0.05 to 0.75 takes 7000
			// steps, about 1400 s.
			scale += growthRate/10000;
			transform.localScale = new Vector3(scale,scale,scale);

			// A tree becomes harvestable at 75% size, before it is fully grown.
			if(!registered && scale > .75f && GameObject.Find("TreeManager") != null){
				treeInfo = GameObject.Find("TreeManager").GetComponent<Tree_List>().AddTree(gameObject);
				
				
				
				
				// The int overload of Random.Range excludes its max, so the +1 lets maxLumber be
				// chosen. With 1 and 3 this gives 1 to 3.
				treeScript.lumberAmount = Mathf.RoundToInt(Random.Range (minLumber, maxLumber + 1)); //this gets different amounts of lumber for each tree.
				registered = true;
				treeScript.checkedOut = false;
			}
		}
		treeScript.registered = registered;


				
		yield return wait;
		// Each step starts a fresh coroutine instead of looping.
		StartCoroutine("GrowingTrees");
		yield return null;
		
	}
	
	
	
	
	
	// if the tree is fully grown, render the static model, and turn off the growing one
	public void StaticTreeON(bool isOn){
		
		if(staticPrefab != null && growingPrefab != null){	
			staticPrefab.SetActive(isOn);
			growingPrefab.SetActive(!isOn);
		}
	}
}
