/*
 * On Start, runs Project on the ProjectUV component of the same object if one exists.
 */
using UnityEngine;

public class UVRecalculate : MonoBehaviour 
{

    void Start()
    {
        ProjectUV pr  = this.GetComponent<ProjectUV>();
        if( pr != null)
        {           
            pr.Project();            
        }
    }
	    
}
