/*
 * Switches between the single-run and total stats subpages. Each switch sets the roller's end Y
 * (6.5 for page 0, 1.0 for page 1) and resets it, swaps the active and inactive underlay meshes,
 * and flips both labels.
 */
using UnityEngine;



public class StatsPage : MonoBehaviour{
	
	int page;
	
	public Roller roller;
	
	public ShadowedTextMesh singleRunLabel;
	public MeshFilter singleRunMeshFilter;
	
	public ShadowedTextMesh totalLabel;
	public MeshFilter totalMeshFilter;
	
	public Mesh activeUnderlayMesh;
	public Mesh inactiveUnderlayMesh;
	
	public GameObject singleRunPage;
	public GameObject totalPage;
	
	
	public void SwitchToFirstPageAction(){
		if(page != 0){
			page = 0;
			roller.SetEndY(6.5f);
			roller.Reset();
			// Both labels flip on every real switch. The page guard stops a repeated tap from
			// flipping them out of step with the page shown, assuming the object starts on page 0.
			singleRunLabel.Flip();
			totalLabel.Flip();
			singleRunMeshFilter.sharedMesh = activeUnderlayMesh;
			totalMeshFilter.sharedMesh = inactiveUnderlayMesh;
			totalPage.SetActive(false);
			singleRunPage.SetActive(true);
		}
	}
	
	
	public void SwitchToSecondPageAction(){
		if(page != 1){
			page = 1;
			roller.SetEndY(1.0f);
			roller.Reset();
			singleRunLabel.Flip();
			totalLabel.Flip();
			singleRunMeshFilter.sharedMesh = inactiveUnderlayMesh;
			totalMeshFilter.sharedMesh = activeUnderlayMesh;
			totalPage.SetActive(true);
			singleRunPage.SetActive(false);
		}
	}

}
