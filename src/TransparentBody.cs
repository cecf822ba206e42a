/*
 * Switches an object's renderer between its own materials and the single transparent material in
 * every slot; a caller turns it on and off with TransparentCaseByMaterial.
 */
using UnityEngine;

public class TransparentBody : MonoBehaviour { 


    public Material transparent;
    Material[] initMaterial;
    Material[] transMaterial;

	// Use this for initialization
	void Awake () {
        // The renderer's materials are kept from Awake, so switching back restores them; without a
        // transparent material no transparent set is built.
        initMaterial = GetComponent<Renderer>().materials;
        if (transparent == null)
            return;
        transMaterial = new Material[initMaterial.Length];
        for (int i = 0; i < initMaterial.Length; i++)
        {
            transMaterial[i] = transparent;
        }
	}
	
	void Start () {        	
	}

    /// <summary>
    /// True applies the transparent set and false restores the originals; a set that was never
    /// built is skipped.
    /// </summary>
    public void TransparentCaseByMaterial(bool isTransparent)
    {
        if (isTransparent)
        {
            if (transMaterial != null)
            {
                GetComponent<Renderer>().materials = transMaterial;
            }
        }
        else
        {
            if (initMaterial != null)
            {
                GetComponent<Renderer>().materials = initMaterial;
            }
        }
    }

}
