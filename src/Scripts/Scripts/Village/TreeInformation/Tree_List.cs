/*
 * Keeps a registry of grown trees that are ready to harvest, with a TreeInfo record for each. The
 * growth code adds trees, and harvesting removes them from treeList directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tree_List : MonoBehaviour {
    static Tree_List s_singleton;
    public static Tree_List singleton
    {
        get
        {
            // The singleton is found lazily by searching the scene on first access and again
            // whenever the cached reference is missing.
            if (!s_singleton)
            {
                s_singleton = FindObjectOfType(typeof(Tree_List)) as Tree_List;
            }

            return s_singleton;
        }
    }
    public int treeNumber;
    [HideInInspector]
    public List<GameObject> treeList = new List<GameObject>();
    public List<TreeInfo> treeInfoList = new List<TreeInfo>();

    void Update(){
		treeNumber = treeList.Count;
	}

	/// <summary>
	/// Only the info record is removed; the GameObject stays in treeList.
	/// </summary>
	public void RemoveTree(TreeInfo tree){
		if(treeInfoList.Contains(tree)){
			treeInfoList.Remove(tree);
		}
	}

    public TreeInfo AddTree(GameObject tree)
    {
        if (!treeList.Contains(tree))
        {
            treeList.Add(tree);
            // Any stale info for the same tree is dropped, so each listed tree has one record. The
            // method returns null if the tree is already listed.
            treeInfoList.RemoveAll(info => info.tree == tree);
            TreeInfo newTreeInfo = new TreeInfo();
            newTreeInfo.tree = tree;
            newTreeInfo.treeScript = tree.GetComponent<TreeScript>();
            treeInfoList.Add(newTreeInfo);
            return newTreeInfo;
        }
        return null;
    }

}

//used to take note of a trees specifics
public class TreeInfo
{
    public GameObject tree;
    public TreeScript treeScript;
    

}
