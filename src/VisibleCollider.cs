using UnityEngine;

public class VisibleCollider : MonoBehaviour
{
	
	
	// A GIZMO.DRAWBOX TAKES INTO CONSIDERATION THE X/Y/Z OF THE TRANSFORM'S SCALE WHEN DRAWING, THUS I CREATED A RAYBOX GIZMO THAT REMEDIES THAT,	
	void OnDrawGizmos() {	
		// Draws the collider's box in world space, with the size taken from the transformed
		// corner.
		Gizmos.color = Color.green;	
		
		// Assumes a BoxCollider is present on this object.
		BoxCollider collider = GetComponent("BoxCollider") as BoxCollider;			
		Vector3 position = collider.center - (collider.size / 2);	
		Vector3 pos1 = collider.transform.TransformPoint(position);
		Vector3 pos2 = collider.transform.TransformPoint(collider.center);
		
		// Twice the center-to-corner vector gives the full world-space extent.
		Gizmos.DrawWireCube(pos2, (pos2-pos1)*2);

	}
}
